using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.BooleanOps;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using PDFGraphics_PDFBrush = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.U3D;
using DradeZa.Util._3D;

namespace DradeZa.PDFGraphics3D.Scene
{
	public class Part3DMesh : APart3D
	{
		/// <summary>
		/// The mesh for this part.
		/// </summary>
		private Dictionary<A3DRenderer, A3DMesh> m_oMeshDict;

		/// <summary>
		/// The alternative SceneNode to use.
		/// </summary>
		protected SceneNode m_oFriend;

		// Public properties

		/// <summary>
		/// Gets the collection of <see cref="A3DRenderer"/> instances relevant to this part.
		/// </summary>
		/// <value>
		/// The renderers.
		/// </value>
		public override IEnumerable<A3DRenderer> Renderers
		{
			get
			{
				return m_oMeshDict.Keys;
			}
		}

		#region Standard Part3DMesh Factory Methods

		/// <summary>
		/// Creates a cylinder <see cref="Part3DMesh"/> for the Renderer's scene.
		/// </summary>
		/// <param name="pFactory">The factory of the renderer the created part should be rendered by.</param>
		/// <param name="pName">The name.</param>
		/// <param name="pRadiusStart">The radius at the start position.</param>
		/// <param name="pRadiusEnd">The radius at the end position.</param>
		/// <param name="pLength">The length of the cylinder.</param>
		/// <param name="pSlice">The number of cuts along the X-Z plane.</param>
		/// <param name="pStack">The number of slices along the Y plane.</param>
		/// <param name="pColor">The color.</param>
		/// <returns>The new part.</returns>
		public static Part3DMesh CreateCylinder(A3DFactory pFactory, string pName,
			float pRadiusStart, float pRadiusEnd, float pLength, int pSlice, int pStack, BBColor pColor)
		{
			A3DMesh oMesh = pFactory.CreateCylinder(pRadiusStart, pRadiusEnd, pLength, pSlice, pStack);

			Material3D material = new Material3D
			{
				Ambient = new BBColor4(pColor.ToArgb()),
				Diffuse = new BBColor4(pColor.ToArgb())
			};

			List<Shader3D> vShaderList = new List<Shader3D> { new Shader3D(material, null) };
			return new Part3DMesh(pFactory.Renderer.Scene, pName, oMesh, ModelVisible.Front, vShaderList);
		}

		/// <summary>
		/// Create a basic sphere Part3DMesh for the Renderer's scene.
		/// </summary>
		/// <param name="pFactory">The factory of the renderer the created part should be rendered by.</param>
		/// <param name="pName">The name.</param>
		/// <param name="pRadius">The radius of the sphere.</param>
		/// <param name="pSlice">The number of cuts along the X-Z plane.</param>
		/// <param name="pStack">The number of slices along the Y plane.</param>
		/// <param name="pColor">The color.</param>
		/// <returns>The new part.</returns>
		public static Part3DMesh CreateSphere(A3DFactory pFactory, string pName, float pRadius, int pSlice, int pStack, BBColor4 pColor)
		{
			A3DMesh oMesh = pFactory.CreateSphere(pRadius, pSlice, pStack);
			Material3D material = new Material3D { Ambient = pColor, Diffuse = pColor };

			List<Shader3D> vShaderList = new List<Shader3D> { new Shader3D(material, null) };
			return new Part3DMesh(pFactory.Renderer.Scene, pName, oMesh, ModelVisible.Front, vShaderList);
		}

		/// <summary>
		/// Create a basic cube Part3DMesh for the specified scene.
		/// </summary>
		/// <param name="pRenderer">The renderer the created part should be rendered by.</param>
		/// <param name="pName">The name.</param>
		/// <param name="pPosition">The position.</param>
		/// <param name="pHalfWidth">Half width of the cube.</param>
		/// <param name="pColor">The color.</param>
		/// <returns>The new part.</returns>
		public static SceneNode CreateCube(A3DRenderer pRenderer, string pName, BBMatrix44 pPosition, float pHalfWidth, BBColor4 pColor)
		{
			// We need the blending to actually occur, so make sure our alpha is correct.
			pColor.Alpha = 0.5f;

			A3DMesh oMesh = pRenderer.Factory.CreateBox(pHalfWidth * 2, pHalfWidth * 2, pHalfWidth * 2);
			Material3D material = new Material3D
			{
				Ambient = pColor,
				Diffuse = pColor,
				Specular = BBColor4.White,
				Emissive = pColor * 0.5f,
				Power = 120.0f
			};

			List<Shader3D> vShaderList = new List<Shader3D> { new Shader3D(material, null) };

			List<SceneNode> vNodeList = new List<SceneNode>(2);
			Part3DMesh part = new Part3DMesh(pRenderer.Scene, pName + "Mesh", oMesh, ModelVisible.Front, vShaderList);
			vNodeList.Add(part.CreateParentNode(pName + "Mesh", pPosition));


			float fHalf = pHalfWidth;
			// There are 24 vertices: the 12 edges of the cube, each one a pair of vertices,
			// grouped four edges along X, four along Y and four along Z.
			PositionColored[] vNormalLines = new PositionColored[24];

			vNormalLines[0] = new PositionColored(new BBVector3(fHalf, fHalf, fHalf), pColor);
			vNormalLines[1] = new PositionColored(new BBVector3(-fHalf, fHalf, fHalf), pColor);
			vNormalLines[2] = new PositionColored(new BBVector3(fHalf, -fHalf, fHalf), pColor);
			vNormalLines[3] = new PositionColored(new BBVector3(-fHalf, -fHalf, fHalf), pColor);

			vNormalLines[4] = new PositionColored(new BBVector3(fHalf, fHalf, -fHalf), pColor);
			vNormalLines[5] = new PositionColored(new BBVector3(-fHalf, fHalf, -fHalf), pColor);
			vNormalLines[6] = new PositionColored(new BBVector3(fHalf, -fHalf, -fHalf), pColor);
			vNormalLines[7] = new PositionColored(new BBVector3(-fHalf, -fHalf, -fHalf), pColor);

			vNormalLines[8] = new PositionColored(new BBVector3(fHalf, fHalf, fHalf), pColor);
			vNormalLines[9] = new PositionColored(new BBVector3(fHalf, -fHalf, fHalf), pColor);
			vNormalLines[10] = new PositionColored(new BBVector3(-fHalf, fHalf, fHalf), pColor);
			vNormalLines[11] = new PositionColored(new BBVector3(-fHalf, -fHalf, fHalf), pColor);

			vNormalLines[12] = new PositionColored(new BBVector3(fHalf, fHalf, -fHalf), pColor);
			vNormalLines[13] = new PositionColored(new BBVector3(fHalf, -fHalf, -fHalf), pColor);
			vNormalLines[14] = new PositionColored(new BBVector3(-fHalf, fHalf, -fHalf), pColor);
			vNormalLines[15] = new PositionColored(new BBVector3(-fHalf, -fHalf, -fHalf), pColor);

			vNormalLines[16] = new PositionColored(new BBVector3(fHalf, fHalf, fHalf), pColor);
			vNormalLines[17] = new PositionColored(new BBVector3(fHalf, fHalf, -fHalf), pColor);
			vNormalLines[18] = new PositionColored(new BBVector3(-fHalf, fHalf, fHalf), pColor);
			vNormalLines[19] = new PositionColored(new BBVector3(-fHalf, fHalf, -fHalf), pColor);

			vNormalLines[20] = new PositionColored(new BBVector3(fHalf, -fHalf, fHalf), pColor);
			vNormalLines[21] = new PositionColored(new BBVector3(fHalf, -fHalf, -fHalf), pColor);
			vNormalLines[22] = new PositionColored(new BBVector3(-fHalf, -fHalf, fHalf), pColor);
			vNormalLines[23] = new PositionColored(new BBVector3(-fHalf, -fHalf, -fHalf), pColor);

			vNodeList.Add(new Part3DLines(pRenderer, pName + "Lines", vNormalLines).CreateParentNode(pName + "Lines", pPosition));

			return new SceneNode(pRenderer.Scene, pName, pPosition, vNodeList);
		}

		/// <summary>
		/// Creates a semi-transparent sphere Part3DMesh for the Renderer's scene.
		/// </summary>
		/// <param name="pRenderer">The renderer the created part should be rendered by.</param>
		/// <param name="pName">The name.</param>
		/// <param name="pRadius">The radius of the sphere.</param>
		/// <param name="pSlice">The number of cuts along the X-Z plane.</param>
		/// <param name="pStack">The number of slices along the Y plane.</param>
		/// <param name="pColor">The color.</param>
		/// <returns>The new part.</returns>
		public static Part3DMesh CreateSphereShiny(A3DRenderer pRenderer, string pName,
													  double pRadius, int pSlice, int pStack,
													  BBColor4 pColor)
		{
			// We need the blending to actually occur, so make sure our alpha is correct.
			pColor.Alpha = 0.7f;

			A3DMesh oMesh = pRenderer.Factory.CreateSphere((float)pRadius, pSlice, pStack);
			Material3D material = new Material3D
			{
				Ambient = pColor,
				Diffuse = pColor,
				Specular = BBColor4.White,
				Emissive = pColor * 0.25f,
				Power = 120f
			};

			List<Shader3D> vShaderList = new List<Shader3D> { new Shader3D(material, null) };
			return new Part3DMesh(pRenderer.Scene, pName, oMesh, ModelVisible.Front, vShaderList);
		}

		/// <summary>
		/// Creates a mesh Part3DMesh for the Renderer's scene.
		/// </summary>
		/// <param name="pRenderer">The renderer the created part should be rendered by.</param>
		/// <param name="pName">The name.</param>
		/// <param name="pMeshData">The mesh data.</param>
		/// <param name="pColor">The color.</param>
		/// <returns>The new part.</returns>
		public static Part3DMesh CreateMesh(A3DRenderer pRenderer, string pName, byte[] pMeshData, BBColor pColor)
		{
			BBVector3[] oPositions;
			int[] vIndices;

			LoadMeshFile(pMeshData, out oPositions, out vIndices);

			A3DMesh oMesh = pRenderer.Factory.CreateMesh(oPositions, vIndices);

			Material3D material = new Material3D
			{
				Ambient = new BBColor4(pColor.ToArgb()),
				Diffuse = new BBColor4(pColor.ToArgb())
			};

			List<Shader3D> vShaderList = new List<Shader3D> { new Shader3D(material, null) };
			// The part is created with no scene.
			return new Part3DMesh(null, pName, oMesh, ModelVisible.Front, vShaderList);
		}

		/// <summary>
		/// Creates a 3D text object.
		/// </summary>
		/// <param name="pRenderer">The renderer the created part should be rendered by.</param>
		/// <param name="pName">The name.</param>
		/// <param name="pFont">The font.</param>
		/// <param name="pText">The text.</param>
		/// <param name="pColor">The color.</param>
		/// <returns>The new part.</returns>
		public static Part3DMesh CreateText(A3DRenderer pRenderer, string pName, IBBFont pFont, string pText, BBColor pColor)
		{
			return CreateText(pRenderer, pName, pFont, pText, new BBColor4(pColor.ToArgb()));
		}

		/// <summary>
		/// Creates a 3D text object.
		/// </summary>
		/// <param name="pRenderer">The renderer the created part should be rendered by.</param>
		/// <param name="pName">The name.</param>
		/// <param name="pFont">The font.</param>
		/// <param name="pText">The text.</param>
		/// <param name="pColor">The color.</param>
		/// <returns>The new part.</returns>
		public static Part3DMesh CreateText(A3DRenderer pRenderer, string pName, IBBFont pFont, string pText, BBColor4 pColor)
		{
			if (pFont == null)
			{
				return null;
			}

			// The font is rendered at ten times its size into a bitmap. The quad then uses 1/100
			// unit per pixel, so a 200 by 50 pixel bitmap gives a quad of 2 by 0.5.
			pFont = pFont.Clone(pFont.Size * 10);
			BBSizeF oTextSize = pFont.MeasureText(pText);

			IPDFGraphicsFactory oFactory = PDFFactory.Worker.GetUIGraphicsFactory();
			IRenderSurface oBitmap = oFactory
				.CreateRenderSurface((int)oTextSize.Width + 1, (int)oTextSize.Height + 1);
			APDFGraphics oDC = oFactory
				.CreatePDFGraphics(oBitmap, APDFGraphicsType.Normal, 1);

			oDC.SmoothingMode = PDFSmoothingMode.AntiAlias;
			oDC.Clear(BBColor.Transparent);

			PDFGraphics_PDFBrush oBrush = oDC.CreateBrush(BBColor.FromArgb(pColor.ToArgb()));

			oDC.DrawString(pText, pFont, oBrush, 0, 0);

			oBrush.Dispose();
			oDC.Dispose();
			pFont.Dispose();

			Material3D material = new Material3D { Ambient = pColor, Diffuse = pColor };
			List<Shader3D> vShaderList = new List<Shader3D>();
			Shader3D textShader = new Shader3D(material, null);
			// The capacity is only an initial size hint, about four bytes per pixel plus slack.
			// The stream grows as needed.
			MemoryStream oStream = new MemoryStream((int)(oTextSize.Area * 4) + 1024);

			oBitmap.Save(oStream, PDFImageFormat.Png);
			byte[] vBuffer = oStream.ToArray();
			textShader.AddTexture(0, pRenderer.Factory.CreateTexture(vBuffer), true, new U3DTextureInformation(pName), PDFImageFormat.Png);

			vShaderList.Add(textShader);

			List<BBVector3> vPositions = new List<BBVector3>(4);
			List<BBVector3> vNormals = new List<BBVector3>(4);
			List<double> vUVs = new List<double>(12);
			List<uint> vIndices = new List<uint>(6);

			vPositions.Add(BBVector3.Zero);
			vPositions.Add(new BBVector3(oBitmap.Width / 100f, 0, 0));
			vPositions.Add(new BBVector3(oBitmap.Width / 100f, oBitmap.Height / 100f, 0));
			vPositions.Add(new BBVector3(0, oBitmap.Height / 100f, 0));

			vNormals.Add(BBVector3.UnitZ);
			vNormals.Add(BBVector3.UnitZ);
			vNormals.Add(BBVector3.UnitZ);
			vNormals.Add(BBVector3.UnitZ);

			// UVs are (u, v) pairs for the four corners. v = 1 sits at the bottom of the quad,
			// which flips the image vertically, because bitmap rows run top-down.
			vUVs.Add(0);
			vUVs.Add(1);

			vUVs.Add(1);
			vUVs.Add(1);

			vUVs.Add(1);
			vUVs.Add(0);

			vUVs.Add(0);
			vUVs.Add(0);

			vIndices.Add(0);
			vIndices.Add(1);
			vIndices.Add(2);

			vIndices.Add(0);
			vIndices.Add(2);
			vIndices.Add(3);

			// The list holding 2 gives two texture coordinates per vertex.
			A3DMesh mesh = pRenderer.Factory.CreateMeshPNT(vPositions, vNormals, vUVs, new List<uint> { 2 },
				vIndices.ToArray(), null);
			oBitmap.Dispose();

			return new Part3DMesh(pRenderer.Scene, pName, mesh, ModelVisible.Front, vShaderList);
		}

		#endregion

		internal static void CreatePlaneAndBorder(A3DRenderer pRenderer, Annotation3D pAnnotation3D, string pName, BBVector3 pCenter, SectionPlane pSectionPlane,
													float pRadius, BBColor4 pColor, BBColor4 pBorderColor, out SceneNode pMesh, out SceneNode pBorder)
		{
			BBVector3 oCenter = pCenter;
			BBPlane oPlane = pSectionPlane.Plane;
			BBVector3 oIntersectVertex;
			// Projects pCenter onto the section plane along the plane normal. The square is then
			// built around that point, in the plane's rotation.
			BBPlane.Intersects(oPlane, oCenter, oCenter + oPlane.Normal, out oIntersectVertex);

			BBMatrix44 oTranslationMatrix = pSectionPlane.GetRotationMatrix() * BBMatrix44.Translation(oIntersectVertex);

			BBVector3 oPoint1 = BBVector3.TransformCoordinate(new BBVector3(pRadius, pRadius, 0), oTranslationMatrix);
			BBVector3 oPoint2 = BBVector3.TransformCoordinate(new BBVector3(-pRadius, pRadius, 0), oTranslationMatrix);
			BBVector3 oPoint3 = BBVector3.TransformCoordinate(new BBVector3(-pRadius, -pRadius, 0), oTranslationMatrix);
			BBVector3 oPoint4 = BBVector3.TransformCoordinate(new BBVector3(pRadius, -pRadius, 0), oTranslationMatrix);

			PositionColored[] vLineVertices = new PositionColored[8];
			vLineVertices[0] = new PositionColored(oPoint1, pBorderColor);
			vLineVertices[1] = new PositionColored(oPoint2, pBorderColor);

			vLineVertices[2] = new PositionColored(oPoint2, pBorderColor);
			vLineVertices[3] = new PositionColored(oPoint3, pBorderColor);

			vLineVertices[4] = new PositionColored(oPoint3, pBorderColor);
			vLineVertices[5] = new PositionColored(oPoint4, pBorderColor);

			vLineVertices[6] = new PositionColored(oPoint4, pBorderColor);
			vLineVertices[7] = new PositionColored(oPoint1, pBorderColor);

			Part3DLines oLines = new Part3DLines(pRenderer, pName, vLineVertices);

			pBorder = new SceneNode(pRenderer.Scene, pName + "Lines", BBMatrix44.Identity);
			pBorder.SetPart(oLines);

			Material3D oMaterial = new Material3D { Ambient = pColor, Diffuse = pColor };
			List<Shader3D> vShaderList = new List<Shader3D> { new Shader3D(oMaterial, null) };

			List<BBVector3> vPoints = new List<BBVector3>(4)
			{
				oPoint1,
				oPoint2,
				oPoint3,
				oPoint4,
			};
			List<int> vIndices = new List<int>(6)
			{
				0, 1, 2,
				0, 2, 3,
			};
			A3DMesh meshPlane = pRenderer.Factory.CreateMesh(vPoints, vIndices);
			Part3DMesh oMeshPlane = new Part3DMesh(pRenderer.Scene, pName, meshPlane, ModelVisible.FrontAndBack, vShaderList);
			pMesh = new SceneNode(pRenderer.Scene, pName + "Mesh", BBMatrix44.Identity);
			pMesh.SetPart(oMeshPlane);
		}

		/// <summary>
		/// Creates a square selection plane part.
		/// </summary>
		/// <param name="pRenderer">The renderer the created part should be rendered by.</param>
		/// <param name="pName">The name of this part.</param>
		/// <param name="pPlane">The plane of this part.</param>
		/// <param name="pMin">The minimum point that this part will have right and down dependant on the plane.</param>
		/// <param name="pMax">The maximum point that this part will have right and up dependant on the plane.</param>
		/// <param name="pColor">The color of this part.</param>
		/// <param name="pUseBoarder">Whether or not to give this part a boarder.</param>
		/// <param name="pBoarderColor">The color of the boarder if any.</param>
		/// <returns>A new square selection part that can be placed in a scene.</returns>
		public static SceneNode CreateSelectionPlane(A3DRenderer pRenderer, string pName, BBPlane pPlane,
					BBVector3 pMin, BBVector3 pMax, BBColor4 pColor, bool pUseBoarder, BBColor4 pBoarderColor)
		{
			List<SceneNode> vGroup = new List<SceneNode>();

			// The square uses only the X and Y of pMin and pMax, at Z = 0. pPlane is not used to
			// place it.
			BBVector3 oPoint1 = new BBVector3(pMax.X, pMax.Y, 0);
			BBVector3 oPoint2 = new BBVector3(pMin.X, pMax.Y, 0);
			BBVector3 oPoint3 = new BBVector3(pMin.X, pMin.Y, 0);
			BBVector3 oPoint4 = new BBVector3(pMax.X, pMin.Y, 0);

			if (pUseBoarder)
			{
				PositionColored[] vLineVertices = new PositionColored[8];
				vLineVertices[0] = new PositionColored(oPoint1, pBoarderColor);
				vLineVertices[1] = new PositionColored(oPoint2, pBoarderColor);

				vLineVertices[2] = new PositionColored(oPoint2, pBoarderColor);
				vLineVertices[3] = new PositionColored(oPoint3, pBoarderColor);

				vLineVertices[4] = new PositionColored(oPoint3, pBoarderColor);
				vLineVertices[5] = new PositionColored(oPoint4, pBoarderColor);

				vLineVertices[6] = new PositionColored(oPoint4, pBoarderColor);
				vLineVertices[7] = new PositionColored(oPoint1, pBoarderColor);


				vGroup.Add(new Part3DLines(pRenderer, pName, vLineVertices).CreateParentNode(pName, BBMatrix44.Identity));
			}

			Material3D oMaterial = new Material3D { Ambient = pColor, Diffuse = pColor };
			List<Shader3D> vShaderList = new List<Shader3D> { new Shader3D(oMaterial, null) };

			PositionColored[] vPoints = new PositionColored[]
			{
				new PositionColored(oPoint1,pColor),
				new PositionColored(oPoint2,pColor),
				new PositionColored(oPoint3,pColor),
				new PositionColored(oPoint4,pColor),
			};
			int[] vIndices = new int[]
			{
				0, 1, 2,
				0, 2, 3,
			};
			A3DMesh oMeshPlane = pRenderer.Factory.CreateMesh(vPoints, vIndices);
			Part3DMesh mesh = new Part3DMesh(pRenderer.Scene, pName, oMeshPlane, ModelVisible.FrontAndBack, vShaderList);
			vGroup.Add(mesh.CreateParentNode(pName, BBMatrix44.Identity));

			return new SceneNode(pRenderer.Scene, "plane group", BBMatrix44.Identity, vGroup);
		}

		// Public constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Part3DMesh"/> class.
		/// </summary>
		/// <param name="pScene">The scene this part should be added to.</param>
		/// <param name="pResourceName">The name of the part for resource purposes. If the model will not be serialized to U3D this name does not need to be unique.</param>
		/// <param name="pPartMesh">The part mesh.</param>
		/// <param name="pModelVisible">The model visible.</param>
		/// <param name="pShaderList">The shader list.</param>
		public Part3DMesh(Scene3D pScene, string pResourceName, A3DMesh pPartMesh, ModelVisible pModelVisible, List<Shader3D> pShaderList)
			: base(pScene, pResourceName, pModelVisible, pShaderList)
		{
			// The mesh is keyed by its own renderer, so pPartMesh.Renderer decides which renderer
			// draws it.
			m_oMeshDict = new Dictionary<A3DRenderer, A3DMesh>();
			m_oMeshDict.Add(pPartMesh.Renderer, pPartMesh);
			InitializeBoundingBox();
		}

		/// <summary>
		/// Gets or creates this part's mesh for pRenderer. When pShaderList is null, each shader is
		/// cloned. The mesh instance itself is shared with this part, not copied.
		/// </summary>
		internal Part3DMesh Clone(A3DRenderer pRenderer, string pName, ModelVisible pVisibility, List<Shader3D> pShaderList)
		{
			A3DMesh mesh;
			if (!m_oMeshDict.TryGetValue(pRenderer, out mesh))
			{
				InitRenderer(pRenderer);
				mesh = m_oMeshDict[pRenderer];
			}

			if (pShaderList == null && m_oShaderList != null)
			{
				pShaderList = new List<Shader3D>();
				foreach (Shader3D item in m_oShaderList)
				{
					pShaderList.Add(item.Clone(null));
				}
			}
			//The mesh can be cloned from mesh dict, because the mesh is already cloned from the renderer.
			return new Part3DMesh(m_oScene, m_sResourceName, mesh, pVisibility, pShaderList);
		}

		public override bool HasVertexColors
		{
			get
			{
				// Only the first mesh is checked. An empty dictionary throws.
				A3DMesh mesh = this.m_oMeshDict.Values.First();
				return mesh.HasDiffuse || mesh.HasSpecular;
			}
		}

		private enum IntersectionResult
		{
			None,
			BoundingBox,
			Mesh
		};

		/// <summary>
		/// The attached section group is released first, then this renderer's mesh is disposed and
		/// removed.
		/// </summary>
		public override void ReleaseGraphics(A3DRenderer pRenderer)
		{
			if (this.m_oFriend != null)
			{
				this.m_oFriend.ReleaseGraphics(pRenderer);
			}

			A3DMesh mesh = null;
			if (m_oMeshDict.TryGetValue(pRenderer, out mesh))
			{
				mesh.Dispose();
				m_oMeshDict.Remove(mesh.Renderer);
			}
			base.ReleaseGraphics(pRenderer);
		}

		/// <summary>
		/// Gets the local space vertices of the mesh.  If the mesh has no BBVertices, this will return null.
		/// </summary>
		/// <returns>
		/// The Local space vertices of the mesh.
		/// </returns>
		public override IEnumerable<BBVector3> GetLocalVertices()
		{
			if (m_oMeshDict.Any())
				return m_oMeshDict.Values.First().GetBBVertices();
			return null;
		}

		/// <summary>
		/// Draws the specified render state.
		/// </summary>
		/// <param name="pPass">The pass.</param>
		/// <param name="pRenderState">State of the render.</param>
		public override void Draw(int pPass, RenderState3D pRenderState, bool allowNonActiveSelection = false)
		{
			// Only the mesh for the current renderer is drawn. A renderer without an InitRenderer
			// call draws nothing.
			A3DMesh pPartMesh = null;
			if (!m_oMeshDict.TryGetValue(pRenderState.CurrentRenderer, out pPartMesh))
				return;

			if (pPartMesh == null || CheckOverrideRenderMode(pPass, pRenderState))
				return;

			// BASIC CULLING
			if (pRenderState.ViewVolumePlanes != null && !m_oWorldBB.IsInBoundingPlanes(pRenderState.ViewVolumePlanes, true))
				return;

			// LEVEL OF DETAIL PIXEL SIZE CULLING
			if (pRenderState.DoPixelSizeTest && pRenderState.CheckProjectedSizeIsSmall(m_oWorldBB))
				return;

			// Update the shader selection color
			UpdateSelectionShader(pPass, pRenderState, allowNonActiveSelection);

			// Draw the selection bounding box if one is needed.
			if (this.m_oParent.Selected && pRenderState.RenderingSelected)
			{
				if (pRenderState.DoCrossSection)
				{
					pRenderState.CrossSectionManager.ActivateSelection(pRenderState.CurrentRenderer);
				}
				this.TryDrawBB(pPass, pRenderState);
			}

			if (!this.m_oParent.Visible)
			{
				if (this.m_oParent.Selected && pRenderState.DoCrossSection)
				{
					pRenderState.CrossSectionManager.PushClippingInfoToRenderer(pRenderState.CurrentRenderer);
				}
				return;
			}

			ModelVisible visibility = this.m_eModelVisible;

			if (visibility == ModelVisible.NotVisible)
			{
				if (this.m_oParent.Selected && pRenderState.RenderingSelected && pRenderState.DoCrossSection)
				{
					pRenderState.CrossSectionManager.PushClippingInfoToRenderer(pRenderState.CurrentRenderer);
				}
				return;
			}

			// Alter lighting if this part has IgnoreDiffuse set to true.
			if (this.m_oParent.IgnoreDiffuse)
			{
				if (!(this.m_oParent.Selected && pRenderState.RenderingSelected))
				{
					pRenderState.CurrentRenderer.Lighting.DisableDirectionalLights();
					pRenderState.CurrentRenderer.Lighting.SetAmbientLight(BBColor.White.ToArgb());
				}
			}

			// When the preference is on, double-sided rendering overrides the part's own
			// visibility, but never NotVisible, which returns above.
			if (APreferences.Keg.Annotation3DDoubleSidedRendering)
			{
				visibility = ModelVisible.FrontAndBack;
			}

			pRenderState.CurrentRenderer.SetModelVisibility(visibility);

			// If the part was selected, the bounding box has already been drawn above.
			if (!this.m_oParent.Selected || !pRenderState.RenderingSelected)
			{

				if (this.m_oParent.DrawBoundingBoxOnly && (pPass == 1))
				{
					this.DrawBoundingBox(false, pRenderState);
				}
			}

			// The blend is set here and cleared after the draw, so shared shaders don't carry the
			// white override into other parts.
			if (pRenderState.RenderMode == RenderMode3D.RenderModeEnum.ShadedIllustration)
			{
				foreach (Shader3D item in m_oShaderList)
				{
					item.BlendColor(BBColor4.White);
				}
			}

			// Draw ourselves, render the mesh, or render the debug bounding box.
			if (this.m_oParent.DrawBoundingMeshOnly)
			{
				DrawBoundingBoxMesh(pRenderState, pRenderState.FaceColor);
			}
			else if (!this.m_oParent.DrawBoundingBoxOnly)
			{
				pPartMesh.Draw(this.m_oParent.GetPosition(), m_oShaderList, pRenderState);
			}

			if (pRenderState.RenderMode == RenderMode3D.RenderModeEnum.ShadedIllustration)
			{
				foreach (Shader3D item in m_oShaderList)
				{
					item.ResetOverride();
				}
			}

			// Now check to see if anything needs to be corrected.
			// Check to see if our lighting or visuals need to be corrected.
			if (this.m_oParent.Selected && pRenderState.RenderingSelected && pRenderState.DoCrossSection)
			{
				pRenderState.CrossSectionManager.PushClippingInfoToRenderer(pRenderState.CurrentRenderer);
			}

			// Get the light back so that we can continue to render.
			if (this.m_oParent.IgnoreDiffuse)
			{
				if (!(this.m_oParent.Selected && pRenderState.RenderingSelected))
				{
					pRenderState.CurrentRenderer.Lighting.EnableDirectionalLights();
					pRenderState.CurrentRenderer.Lighting.SetAmbientLight(A3DLighting.AMBIENT_LIGHT);
				}
			}
		}

		/// <summary>
		/// Finds the closest part.
		/// </summary>
		/// <param name="pViewSelectRay">The view select ray.</param>
		/// <param name="pRightClick">if set to <c>true</c> it is a right click</param>
		/// <returns>The closest part and it's distance from the ray origin.</returns>
		public override APart3D FindClosestPart(View3DSelectRay pViewSelectRay, bool pRightClick, out double pDistance, HashSet<APart3D> pToIgnore = null)
		{
			// The ray and the maximum distance both depend on whether the parent is selected.
			BBRay ray = pViewSelectRay.GetRay(this.m_oParent.Selected);

			double fDistance;
			IntersectionResult ret = GetIntersection(ray, out fDistance);

			if (pViewSelectRay.GetMaxDistance(this.m_oParent.Selected) < fDistance)
			{
				pDistance = double.MaxValue;
				return null;
			}

			switch (ret)
			{
				case IntersectionResult.None:
					pDistance = double.MaxValue;
					break;
				case IntersectionResult.BoundingBox:
					// Right-clicking a selected part picks it even when only its box was hit.
					if (pRightClick && Parent.Selected) // return this even if  the mesh is not hit if this was a right-click and this is selected
					{
						pDistance = fDistance;
						return this;
					}
					else
					{
						pDistance = float.MaxValue;
						return null;
					}
				case IntersectionResult.Mesh:
					pDistance = fDistance;
					return this;
				default:
					pDistance = double.MaxValue;
					break;
			}

			return null;
		}

		/// <summary>
		/// Tests the world box first, then the actual mesh in local space. BoundingBox means the
		/// box was hit but the mesh was not. Its distance is the distance to the box.
		/// </summary>
		private IntersectionResult GetIntersection(BBRay ray, out double distance)
		{
			double boundingBoxDist;
			if (!base.Intersects(ray, out boundingBoxDist))
			{
				distance = double.MaxValue;
				return IntersectionResult.None;
			}

			// When only the bounding box or bounding mesh is drawn, or when no mesh exists, a box
			// hit counts as a full hit.
			if (this.Parent.DrawBoundingBoxOnly || this.Parent.DrawBoundingMeshOnly || this.m_oMeshDict.Count == 0)
			{
				distance = boundingBoxDist;
				return IntersectionResult.Mesh;
			}

			// When a section group is attached, the first of its parts that the ray hits is
			// returned. This comes before the own mesh is tested, and its distance is taken
			// without comparing it to any other hit.
			if (m_oFriend != null)
			{
				foreach (var part in m_oFriend.AllParts)
				{
					if (part.Intersects(ray, out distance))
					{
						return IntersectionResult.Mesh;
					}
				}
			}

			// The ray is moved into local space. The direction is normalized again so the mesh
			// distance is in local units. The hit point is then mapped back, so the reported
			// distance is in world units, measured from the world origin.
			BBMatrix44 oInvertedPositionMatrix = BBMatrix44.Invert(this.Parent.GetPosition());
			BBVector3 oLocalRayStart = BBVector3.TransformCoordinate(ray.Origin, oInvertedPositionMatrix);
			BBVector3 oLocalRayDirection = BBVector3.TransformNormal(ray.Direction, oInvertedPositionMatrix);
			oLocalRayDirection.Normalize();
			BBRay oLocalRay = new BBRay(oLocalRayStart, oLocalRayDirection);

			A3DMesh partMesh = m_oMeshDict.Values.First();
			double ret;
			if (partMesh != null && partMesh.Intersects(oLocalRay, out ret))
			{
				BBVector3 localIntersectPoint = BBVector3.TransformCoordinate(oLocalRayStart + oLocalRayDirection * ret, this.Parent.GetPosition());
				distance = BBVector3.Distance(ray.Origin, localIntersectPoint);
				return IntersectionResult.Mesh;
			}
			else
			{
				distance = boundingBoxDist;
				return IntersectionResult.BoundingBox;
			}
		}

		/// <summary>
		/// Intersects the part with the specified ray.
		/// </summary>
		/// <param name="ray">The ray to test with.</param>
		/// <param name="distance">Upon success, the distance to the part on the ray.</param>
		/// <returns>True if the part intersects.</returns>
		public override bool Intersects(BBRay ray, out double distance)
		{
			return GetIntersection(ray, out distance) == IntersectionResult.Mesh;
		}

		/// <summary>
		/// Converts the matrix to or from an x,y,z axis system.
		/// </summary>
		/// <param name="pMatrix">The matrix to convert.</param>
		/// <returns>The converted matrix.</returns>
		public BBMatrix44 ConvertMatrix(BBMatrix44 pMatrix)
		{
			return new BBMatrix44()
			{
				M11 = pMatrix.M11,
				M12 = pMatrix.M12,
				M13 = pMatrix.M13,
				M14 = pMatrix.M14,
				M21 = pMatrix.M21,
				M22 = pMatrix.M22,
				M23 = pMatrix.M23,
				M24 = pMatrix.M24,
				M31 = pMatrix.M31,
				M32 = pMatrix.M32,
				M33 = pMatrix.M33,
				M34 = pMatrix.M34,
				M41 = pMatrix.M41,
				M42 = pMatrix.M42,
				M43 = pMatrix.M43,
				M44 = pMatrix.M44
			};
		}

		/// <summary>
		/// Builds cap and outline geometry where pPlane cuts this part's mesh. It uses the first
		/// renderer popped from the stack, then initialises the resulting group for every other
		/// renderer. Returns null when nothing is requested, when the part has no renderer, when
		/// the box does not straddle the plane, or when neither caps nor lines come out. On success
		/// the group is kept in m_oFriend so that it is released and picked with this part.
		/// </summary>
		internal override SceneNode Intersect(BBPlane pPlane, BBColor pColor, bool pAddIntersectionLines, bool pAddSectionCaps)
		{
			// && binds tighter than ||, so this reads (no lines and no caps) or no renderers.
			if (!pAddIntersectionLines && !pAddSectionCaps || !Renderers.Any())
			{
				return null;
			}

			var rendererStack = new Stack<A3DRenderer>(Renderers);
			var renderer = rendererStack.Pop();
			var mesh = m_oMeshDict[renderer];

			// Clone the plane so we aren't modifying the user's plane.
			BBPlane oPlane = new BBPlane(new BBVector3(pPlane.Normal.X, pPlane.Normal.Y, pPlane.Normal.Z), pPlane.Distance);

			// This relies on the world box listing its corners as two squares of four, where i and
			// i+4 are joined by an edge. Only those four edges are tested, so a plane that crosses
			// only the edges inside each square is missed here.
			List<BBVector3> vBox = new List<BBVector3>(this.m_oWorldBB.Vertices);
			BBVector3 oLocalIntersection;
			//if any of the four connecting lines of the two squares intersect the plane continue to the next step
			if (IntersectsBetween(pPlane, vBox[0], vBox[4], out oLocalIntersection)
				|| IntersectsBetween(pPlane, vBox[1], vBox[5], out oLocalIntersection)
				|| IntersectsBetween(pPlane, vBox[2], vBox[6], out oLocalIntersection)
				|| IntersectsBetween(pPlane, vBox[3], vBox[7], out oLocalIntersection))
			{
				//Get the mesh info
				var meshvertices = mesh.GetBBVertices(true, this.m_oParent.GetPosition());
				var vIndices = mesh.GetIndices();

				var indexCount = vIndices.Length;

				List<PositionColored> vLines = new List<PositionColored>();
				List<BBVector3> vPoints = new List<BBVector3>();
				var vLoopHelper = new LoopBuilder(vPoints);

				BBVector3 v1, v2, v3, vLintResult10, vLintResult12, vLintResult20;

				var iColor = pColor.ToArgb();

				int vertexDataIndex = 0;
				// This assumes a triangle list, so the index count must be a multiple of three or
				// the last reads go out of range.
				while (vertexDataIndex < indexCount)
				{
					v1 = meshvertices[vIndices[vertexDataIndex++]];
					v2 = meshvertices[vIndices[vertexDataIndex++]];
					v3 = meshvertices[vIndices[vertexDataIndex++]];
					bool isLine10 = IntersectsBetween(oPlane, v1, v2, out vLintResult10);
					bool isLine12 = IntersectsBetween(oPlane, v2, v3, out vLintResult12);
					bool isLine20 = IntersectsBetween(oPlane, v3, v1, out vLintResult20);

					Mirilix.Core.NORTEVEX.BooleanOps.IndexedLineSegment seg = null;

					// A triangle crossed by the plane cuts exactly two of its edges. The side test
					// on the vertex those two edges share picks the segment direction, so every
					// segment winds the same way and LoopBuilder can chain them into closed loops.
					if (isLine10)
					{
						if (isLine12)
						{
							// v2 is the vertex shared by edges 1-2 and 2-3.
							if (BBPlane.DotCoordinate(oPlane, v2) > 0)
							{
								seg = vLoopHelper.AddLineSegment(vLintResult10, vLintResult12);
							}
							else
							{
								seg = vLoopHelper.AddLineSegment(vLintResult12, vLintResult10);
							}
						}
						else if (isLine20)
						{
							// v1 is the vertex shared by edges 1-2 and 3-1.
							if (BBPlane.DotCoordinate(oPlane, v1) > 0)
							{
								seg = vLoopHelper.AddLineSegment(vLintResult20, vLintResult10);
							}
							else
							{
								seg = vLoopHelper.AddLineSegment(vLintResult10, vLintResult20);
							}
						}
					}
					else
					{
						if (isLine12)
						{
							// v3 is the vertex shared by edges 2-3 and 3-1.
							if (BBPlane.DotCoordinate(oPlane, v3) > 0)
							{
								seg = vLoopHelper.AddLineSegment(vLintResult12, vLintResult20);
							}
							else
							{
								seg = vLoopHelper.AddLineSegment(vLintResult20, vLintResult12);
							}
						}
					}

					if (seg != null)
					{
						vLines.Add(new PositionColored(seg.Start.Position, iColor));
						vLines.Add(new PositionColored(seg.End.Position, iColor));
					}
				}

				List<SceneNode> cappingGroup = new List<SceneNode>(2);

				if (pAddSectionCaps)
				{
					// Caps are only built for single-sided parts. A FrontAndBack part gets
					// outlines but no cap.
					if (this.m_eModelVisible == ModelVisible.Front ||
						this.m_eModelVisible == ModelVisible.Back)
					{
						if (vLoopHelper.CompletedLoops.Count > 0)
						{
							List<List<int>> faceLoops = new List<List<int>>(vLoopHelper.CompletedLoops.Count);
							foreach (List<IndexHouse> loops in vLoopHelper.CompletedLoops)
							{
								List<int> vertexLoops = new List<int>(loops.Count);
								foreach (IndexHouse vertIndex in loops)
								{
									vertexLoops.Add(vertIndex.Value);
								}
								faceLoops.Add(vertexLoops);
							}
							// The cap is pushed along the plane normal by 1/2500 of the loop
							// diameter, so it doesn't z-fight the cut face. For a diameter of 50
							// the shift is 0.02.
							var offset = oPlane.Normal * Math.Sqrt(vLoopHelper.MaxDiameterSquared) / 2500.0;

							//Triangulate gives us the indices of the vertices
							List<int> vFinalInidices = PlaneBuilder.Triangulate(vPoints, faceLoops, true, false);

							if (vFinalInidices.Count > 0)
							{
								//CreateMeshAndCalculateNormals takes the vertex list of position data and the index data and augments the vertex list with normal data and rejiggers the index list accordinly.
								A3DMesh theMesh = CreateMeshAndCalculateNormals(renderer.Factory, vPoints, vFinalInidices, offset);

								// Textured shaders become plain white shaders, because the cap has
								// no UVs. Shaders without textures are shared with this part
								// rather than copied.
								List<Shader3D> vShaderList = new List<Shader3D>(m_oShaderList.Count);
								foreach (var oShader in m_oShaderList)
								{
									if (oShader.GetTextureItemCount() > 0)
									{
										vShaderList.Add(new Shader3D(new BBColor3(1, 1, 1), null, 1f));
									}
									else
									{
										vShaderList.Add(oShader);
									}
								}
								var theNewMesh = new Part3DMesh(Scene, "xPlane", theMesh, ModelVisible.Front, vShaderList);
								cappingGroup.Add(theNewMesh.CreateParentNode("xPlane", BBMatrix44.Identity));
							}
						}
					}
				}

				// Lines are drawn as pairs of vertices, so an odd count would leave one unpaired
				// end.
				if (pAddIntersectionLines && vLines.Count > 0 && vLines.Count % 2 == 0)
				{
					var newLinesPart = new Part3DLines(renderer, "xLines", vLines.ToArray());
					cappingGroup.Add(newLinesPart.CreateParentNode("xLines", BBMatrix44.Identity));
				}

				if (cappingGroup.Count > 0)
				{
					var xGroup = new SceneNode(Scene, "xGroup", BBMatrix44.Identity, cappingGroup);
					while (rendererStack.Count > 0)
					{
						xGroup.InitRenderer(rendererStack.Pop());
					}
					this.m_oFriend = xGroup;

					return xGroup;
				}
			}
			else
			{
				return null;
			}
			return null;
		}

		private double GetBoundingBoxDiameterSquared(List<BBVector3> pVerts, List<int> pIndices)
		{
			// Don't use a generic BBOX!
			BBVector3 oMin = new BBVector3(double.MaxValue, double.MaxValue, double.MaxValue);
			BBVector3 oMax = new BBVector3(double.MinValue, double.MinValue, double.MinValue);

			// Loop through all the vertices of the Mesh and calculate the dimensions
			foreach (int index in pIndices)
			{
				oMax = BBVector3.Maximize(oMax, pVerts[index]);
				oMin = BBVector3.Minimize(oMin, pVerts[index]);
			}

			return (oMax - oMin).LengthSquared();
		}


		/// <summary>
		/// Returns true only when the intersection point lies within the axis-aligned box spanned
		/// by pStart and pEnd on every axis, which keeps it to the segment rather than the infinite
		/// line. A point that lies exactly on an end is still accepted, because each test is
		/// strict.
		/// </summary>
		public static bool IntersectsBetween(BBPlane pPlane, BBVector3 pStart, BBVector3 pEnd, out BBVector3 pTest)
		{
			if (BBPlane.Intersects(pPlane, pStart, pEnd, out pTest))
			{
				// Both ends lie strictly on one side of the hit point on this axis, so the hit
				// lies outside the segment.
				if (pStart.X > pTest.X && pEnd.X > pTest.X) //if both are greater than test
				{
					return false;
				}
				if (pStart.X < pTest.X && pEnd.X < pTest.X) //if both are less than test
				{
					return false;
				}
				if (pStart.Y > pTest.Y && pEnd.Y > pTest.Y) //if both are greater than test
				{
					return false;
				}
				if (pStart.Y < pTest.Y && pEnd.Y < pTest.Y) //if both are less than test
				{
					return false;
				}
				if (pStart.Z > pTest.Z && pEnd.Z > pTest.Z) //if both are greater than test
				{
					return false;
				}
				if (pStart.Z < pTest.Z && pEnd.Z < pTest.Z) //if both are less than test
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same as the overload below, with no offset, so positions are used exactly as given.
		/// </summary>
		public static A3DMesh CreateMeshAndCalculateNormals(A3DFactory pFactory, List<BBVector3> pPoints, List<int> pIndices)
		{
			return CreateMeshAndCalculateNormals(pFactory, pPoints, pIndices, BBVector3.Zero);
		}

		/// <summary>
		/// Welds the cap polygon into a position-normal mesh with per-corner normals. The vertex
		/// list is interleaved as position, normal, position, normal, so vertex k's position sits
		/// at 2k and its normal at 2k+1. Every point is shifted by pOffset before it is stored.
		/// </summary>
		public static A3DMesh CreateMeshAndCalculateNormals(A3DFactory pFactory, List<BBVector3> pPoints, List<int> pIndices, BBVector3 pOffset)
		{
			int triCount = pIndices.Count / 3;
			uint oldPositionsIndex = 0;

			ulong key = 0;
			Dictionary<ulong, uint> vSortedTriangles = new Dictionary<ulong, uint>();

			List<BBVector3> newPoints = new List<BBVector3>();
			List<uint> vFinalIndices = new List<uint>();


			// This first pass gives every distinct old index a new index in order of first use.
			// For old indices 7,3,7,9 the new indices are 0,1,0,2, and three positions are kept.
			foreach (int oldPositionsStorageAddress in pIndices)
			{
				key = (ulong)oldPositionsStorageAddress;

				if (!vSortedTriangles.ContainsKey(key))
				{
					vSortedTriangles[key] = oldPositionsIndex++;
					newPoints.Add(pPoints[oldPositionsStorageAddress] + pOffset);
					// This reserves the normal slot for the vertex. The normals pass fills it in
					// later.
					newPoints.Add(BBVector3.Zero);
				}
				vFinalIndices.Add(vSortedTriangles[key]);
			}

			//Zeroize our tracking
			int realVertCount = vSortedTriangles.Count;
			// From here on realVertCount is the number of distinct vertices. It is the size of
			// vCorners and the range of OriginalVBIndex.
			vSortedTriangles.Clear();

			//Create storage space for SharedCorner objects, these
			//will hold an original vertex and a collection of
			//Indexs in the index buffer that originally pointed to that vertex.
			//We will use these and the infomation the previously created (this is important) arrays later in this function.
			SharedCorner[] vCorners = new SharedCorner[realVertCount];

			for (int i = 0; i < realVertCount; i++)
			{
				vCorners[i] = new SharedCorner(i);
			}

			// Loop through all the Triangles, and calculate the normal

			int vertIndex0, vertIndex1, vertIndex2;

			// This factor is passed on to every AddCorner call. How it groups normals is decided
			// inside SharedCorner.
			float fClippingFactor = 0.9f;
			// Any indices left over after the last full group of three are ignored, because
			// triCount rounds down.
			for (int triNum = 0; triNum < triCount; triNum++)
			{
				int triIndex = triNum * 3;

				vertIndex0 = (int)vFinalIndices[triIndex];
				vertIndex1 = (int)vFinalIndices[triIndex + 1];
				vertIndex2 = (int)vFinalIndices[triIndex + 2];

				// Positions are read at vertexIndex * 2 because of the interleaved layout. Reading
				// an odd offset would return a normal.
				BBVector3 vec1 = newPoints[vertIndex1 * 2] - newPoints[vertIndex0 * 2];
				BBVector3 vec2 = newPoints[vertIndex1 * 2] - newPoints[vertIndex2 * 2];

				// The cross product is (v1-v0) x (v1-v2), negated, which is the same as (v1-v0) x
				// (v2-v1). It follows the winding v0, v1, v2. If the index order is reversed, the
				// normal flips.
				BBVector3 oTriangleNormal = -BBVector3.Cross(vec1, vec2);

				// A degenerate triangle with zero area has a zero cross product, so the result of
				// normalizing it depends on BBVector3.Normalize.
				oTriangleNormal.Normalize();

				// The slot recorded is the position in the index buffer, not the vertex. Later,
				// vFinalIndices[IBIndex] is rewritten directly.
				vCorners[vertIndex0].AddCorner(triIndex, oTriangleNormal, fClippingFactor);
				vCorners[vertIndex1].AddCorner(triIndex + 1, oTriangleNormal, fClippingFactor);
				vCorners[vertIndex2].AddCorner(triIndex + 2, oTriangleNormal, fClippingFactor);
			}

			// loop through all our vertices
			// determine who their friends are
			// change friends' Vb and Ib accordingly to balance out the corners.
			foreach (SharedCorner corner in vCorners)
			{
				// first assign the normal the vertex that now has it.
				newPoints[corner.OriginalVBIndex * 2 + 1] = corner.Normal;
				// associate every other sharedcorner we recorded with this corner.
				for (SharedCorner friend = corner.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
				{
					// Divide by 2 because each vertex takes two list entries. The duplicate is
					// appended at the end, so indices that already exist stay valid.
					int newIndex = newPoints.Count / 2;
					newPoints.Add(newPoints[friend.OriginalVBIndex * 2]);
					newPoints.Add(friend.Normal);
					// This counter keeps growing as duplicates are added. It is not read again
					// after this point.
					++realVertCount;

					foreach (SharedCorner.Corner triCorner in friend.Corners)
					{
						vFinalIndices[triCorner.IBIndex] = (uint)newIndex;
					}

				}
			}

			// Counts as a sequence, in order and reassigned
			return pFactory.CreateMeshPN(newPoints, vFinalIndices.ToArray(), null);
		}

		/// <summary>
		/// A missing renderer gets a clone of whichever mesh the dictionary returns first. This
		/// throws if the part has no mesh.
		/// </summary>
		internal override void InitRenderer(A3DRenderer pRenderer)
		{
			if (!this.m_oMeshDict.ContainsKey(pRenderer))
			{
				var mesh = this.m_oMeshDict.Values.FirstOrDefault();
				this.m_oMeshDict.Add(pRenderer, mesh.Clone(pRenderer));
			}

			foreach (var shader in m_oShaderList)
			{
				shader.InitRenderer(pRenderer);
			}
		}

		internal void AddMesh(A3DRenderer renderer, A3DMesh mesh)
		{
			m_oMeshDict.Add(renderer, mesh);
		}

		/// <summary>
		/// Writes the part to a U3D file and returns the name.
		/// </summary>
		/// <param name="pBuilder">The builder for writing data.</param>
		/// <returns>The name of the top most resource.</returns>
		public override U3DBlockNode BuildU3D(U3DFileBuilder pBuilder)
		{
			// The U3D node is keyed by the parent's name, and the model resource by
			// m_sResourceName.
			string sParentName = this.m_oParent.Name;

			// Check to see if this has already been written.
			if (pBuilder.File.ModelResourcePalette.ContainsKey(m_sResourceName))
			{
				return null;
			}

			PlaneIntersectionType checkPlanes = PlaneIntersectionType.Front;
			List<BBPlane> vTransformedPlanes = new List<BBPlane>(6);

			U3DBlockModelNode xModelNode;

			if (pBuilder.HasCrossSections)
			{

				// Create a copy of all our cross sections
				// and transform them into the local space
				// then check intersections
				var worldMatrix = this.m_oParent.GetPosition();
				// Inverting the world matrix brings the section planes into the mesh's local
				// space, which is where the face data is given.
				worldMatrix.Invert();
				foreach (var plane in pBuilder.CrossSections)
				{
					vTransformedPlanes.Add(BBPlane.Transform(plane, worldMatrix)); // Add the transformed value to the list.
				}

				checkPlanes = CheckIntersectWithPlanes(vTransformedPlanes);
				// A part that lies entirely behind the section planes is left out of the export.
				if (checkPlanes == PlaneIntersectionType.Back)
				{
					return null;
				}
			}

			xModelNode = new U3DBlockModelNode(sParentName, m_sResourceName);

			// Add any visibility overrides
			switch (this.m_eModelVisible)
			{
				case ModelVisible.FrontAndBack:
					xModelNode.Visibility = U3DBlockModelNode.ModelVisible.FrontAndBack;
					break;
				case ModelVisible.Front:
					xModelNode.Visibility = U3DBlockModelNode.ModelVisible.Front;
					break;
				case ModelVisible.Back:
					xModelNode.Visibility = U3DBlockModelNode.ModelVisible.Back;
					break;
				case ModelVisible.NotVisible:
					xModelNode.Visibility = U3DBlockModelNode.ModelVisible.NotVisible;
					break;
			}

			// Create Shader list
			List<string> vShaderNames = new List<string>(m_oShaderList.Count);
			foreach (var shader in m_oShaderList)
			{
				vShaderNames.Add(shader.BuildU3D(pBuilder));
			}
			if (vShaderNames.Count > 0)
			{
				((U3DBlockNode)xModelNode).SetShadingModifier(vShaderNames, ShaderAttribFlags.Mesh);
			}

			var partMesh = this.m_oMeshDict.Values.First();

			// get our mesh.
			if (partMesh == null)
			{
				return null;
			}

			// Build shading description
			List<U3DShadingDescription> vShadingDescriptions = new List<U3DShadingDescription>(vShaderNames.Count);
			// There is one shading description for each shader, and each one copies the mesh's
			// colour and texture flags. Every shader name must already be in ShaderIndexDict,
			// which shader.BuildU3D above is relied on to fill.
			for (int nIter = 0; nIter < vShaderNames.Count; nIter++)
			{
				U3DShadingDescription desc = new U3DShadingDescription();
				if (partMesh.HasDiffuse)
				{
					desc.Attributes |= U3DShadingDescription.ShadingFlags.Diffuse;
				}
				if (partMesh.HasSpecular)
				{
					desc.Attributes |= U3DShadingDescription.ShadingFlags.Specular;
				}
				if (partMesh.HasTexture)
				{
					desc.TextureCoordDimensions.Add(2);
				}

				desc.OriginalShadingID = pBuilder.ShaderIndexDict[vShaderNames[nIter]];
				vShadingDescriptions.Add(desc);
			}

			// Get the data, return address in mesh.
			U3DBaseFace[] oFaces = partMesh.GetU3DFaces(vShadingDescriptions, out BBVector3[] oPositions, out BBVector3[] oNormals, out BBColor4[] oDiffuseColors, out BBColor4[] oSpecularColors, out U3DTextureCoord[] oTextCoords);

			// If this is cross sectioned based off the plane, run the subtract.
			if (pBuilder.HasCrossSections && checkPlanes == PlaneIntersectionType.Intersecting)
			{
				Context.Subtract(vShadingDescriptions, ref oFaces, ref oPositions, ref oNormals, ref oDiffuseColors, ref oSpecularColors, ref oTextCoords, vTransformedPlanes);
			}

			U3DBlockRightHemisphere oMeshBlock = new U3DBlockRightHemisphere(pBuilder.File, m_sResourceName, vShadingDescriptions, oPositions, oNormals,
				oFaces, oDiffuseColors, oSpecularColors, oTextCoords);
			pBuilder.File.ModelResourcePalette.Add(m_sResourceName, oMeshBlock);

			U3DBlockNode xNode;

			// When the parent name is already in the node palette, the existing node is left
			// alone, but the new model node is still returned.
			if (!pBuilder.File.NodePalette.TryGetValue(sParentName, out xNode))
			{
				pBuilder.File.NodePalette.Add(sParentName, xModelNode);
				xNode = xModelNode;
			}

			if (!BuildU3DParent(pBuilder, xModelNode))
			{
				// On failure, the entry is removed by name even if it was added before this call.
				// The model resource added above stays in place.
				pBuilder.File.NodePalette.Remove(sParentName);
				return null;
			}

			return xModelNode;
		}

		internal void DrawOutlineBuffer(RenderState3D pRenderState)
		{
			A3DMesh mesh;
			if (m_oMeshDict.TryGetValue(pRenderState.CurrentRenderer, out mesh))
			{
				mesh.DrawOutlineBuffer(pRenderState, m_oParent.GetPosition());
			}
		}

		/// <summary>
		/// The layout is an Int32 position count, then that many XYZ triples of doubles, then an
		/// Int32 index count, then that many Int32 indices. A negative count throws when the array
		/// is created. Data that is too short throws EndOfStreamException.
		/// </summary>
		private static void LoadMeshFile(byte[] pData, out BBVector3[] pPositions, out int[] pIndices)
		{
			using (BinaryReader oBinaryReader = new BinaryReader(new MemoryStream(pData)))
			{
				int nSize = oBinaryReader.ReadInt32();
				pPositions = new BBVector3[nSize];

				for (int nIter = 0; nIter < nSize; nIter++)
				{
					pPositions[nIter] = new BBVector3(oBinaryReader.ReadDouble(), oBinaryReader.ReadDouble(),
						oBinaryReader.ReadDouble());
				}

				nSize = oBinaryReader.ReadInt32();
				pIndices = new int[nSize];
				for (int nIter = 0; nIter < nSize; nIter++)
				{
					pIndices[nIter] = oBinaryReader.ReadInt32();
				}
			}
		}

		/// <summary>
		/// Swaps each renderer's mesh with a copy that has no vertex colours, keeping the original
		/// in _vertexColorsSwapDict. If the swap dictionary already has a mesh for that renderer,
		/// it is reused instead of being cloned again. RestoreVertexColors swaps the two back.
		/// </summary>
		public override void RemoveVertexColors(BBColor replacingColor)
		{
			// ToList takes a snapshot, because this loop writes to m_oMeshDict while enumerating
			// it.
			foreach (var mesh in m_oMeshDict.Values.ToList())
			{
				var originalMesh = this.m_oMeshDict[mesh.Renderer];

				A3DMesh swapMesh;
				if (this._vertexColorsSwapDict.TryGetValue(mesh.Renderer, out swapMesh))
				{
					this.m_oMeshDict[mesh.Renderer] = swapMesh;
				}
				else
				{
					var meshWithoutVertexColors = mesh.CloneWithoutVertexColors();
					// When no copy is returned, the mesh stays in place, but it is still recorded
					// as the original below.
					if (meshWithoutVertexColors != null)
					{
						this.m_oMeshDict[mesh.Renderer] = meshWithoutVertexColors;
					}

				}

				_vertexColorsSwapDict[mesh.Renderer] = originalMesh;
			}
		}

		/// <summary>
		/// Swaps the stored mesh back in and stores the current one. Calling this twice in a row
		/// toggles between the two meshes rather than staying put.
		/// </summary>
		public override void RestoreVertexColors()
		{
			foreach (var mesh in m_oMeshDict.Values.ToList())
			{
				var swappingMesh = this.m_oMeshDict[mesh.Renderer];

				A3DMesh originalMesh;
				if (this._vertexColorsSwapDict.TryGetValue(mesh.Renderer, out originalMesh))
				{
					m_oMeshDict[mesh.Renderer] = originalMesh;
					_vertexColorsSwapDict[mesh.Renderer] = swappingMesh;
				}

			}
		}

		Dictionary<A3DRenderer, A3DMesh> _vertexColorsSwapDict = new Dictionary<A3DRenderer, A3DMesh>();
	}
}
