using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Core.NORTEVEX;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Reflection;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities;
using DradeZa.Util._3D;

namespace TorraBex
{
	class _3DModel
	{
		// Registry keys for parameters
		public const string BREWERY_REG_KEY_INVENTOR = "Software\\Mirilix Software\\Brewery\\V45\\Inventor.Plugin";
		/// <summary>
		/// Current-user registry subkey that GetFlags reads and that UpdateRegistryKeys creates and
		/// fills with defaults.
		/// </summary>
		public const string REG_KEY_PBPDF_INVENTOR = "Software\\Mirilix Software\\Pushbutton PDF\\Inventor";

		// keys
		public const String _3DBACKGROUND = "3DBackground"; // brewery value -1
		public const String _3DBACKGROUND_DEFAULT = "-1"; // Value from Brewery
		public const String _3DLIGHTING = "3DLighting"; // brewery value 10 
		public const String _3DLIGHTING_DEFAULT = "10"; // Default value from Brewery

		/// <summary>
		/// Path relative to local app data; GetTempFolder uses it only when that directory already
		/// exists.
		/// </summary>
		private const string TEMP_FOLDER = "Temp\\Mirilix Software";

		/// <summary>
		/// Row-major identity in the same 16-value comma format that GetTransformationMatrix
		/// parses. DoUpdateMatrix compares against it as text, so only this exact spelling is
		/// skipped; a string such as "1.0,0,..." is parsed and multiplied in, which gives the same
		/// product.
		/// </summary>
		const string IDENTITY = "1,0,0,0,0,1,0,0,0,0,1,0,0,0,0,1";

		/// <summary>
		/// Set in DoGenerateU3DFileStub from the passed form; UpdateProgressForm and
		/// DoGenerateU3DFile also cast it to FormProgress, so the form must be one.
		/// </summary>
		IProgressCallback m_oCallback;
		/// <summary>
		/// Once set by a hidden group it stays true for all nested content, and EndGroup resets it
		/// only when the nesting level returns to zero.
		/// </summary>
		private bool m_bHiddenGroup = false;
		private bool m_bHiddenComponentDefinition = false;
		private bool m_bColorByLayer = false;

		/// <summary>
		/// Each inner list holds the faces of one component that share the same SortOrderStr key,
		/// as built by DivideComponentByMaterial; AppendComponents adds only non-empty lists, so
		/// element [0] can be read safely.
		/// </summary>
		List<List<GeometryInfo>> m_oComponents = new List<List<GeometryInfo>>();
		/// <summary>
		/// One inner list per EndComponent call that had edges, holding every edge of that
		/// component.
		/// </summary>
		List<List<GeometryInfo>> m_oEdgeComponents = new List<List<GeometryInfo>>();

		/// <summary>
		/// Faces buffered for the component being built; EndComponent moves them into m_oComponents
		/// and clears this list.
		/// </summary>
		List<GeometryInfo>  m_oFaces = new List<GeometryInfo>();
		List<GeometryInfo> m_oEdges = new List<GeometryInfo>();

		/// <summary>
		/// Keyed by material name; SetMaterial overwrites an entry with the same name, and
		/// UpdateColor takes its color before any layer color.
		/// </summary>
		Dictionary<string, Material> m_oMaterials = new Dictionary<string, Material>();
		/// <summary>
		/// Cache so that each model-tree group name maps to one ParentNode object whose child count
		/// AddNewModelNode increments.
		/// </summary>
		Dictionary<string, ParentNode> m_oU3DParentNodes = new Dictionary<string, ParentNode>();

		protected Dictionary<string, KeyValuePair<string, U3DBlockModelNode>> m_oTypeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
		protected Dictionary<string, int> m_oNamesList = new Dictionary<string, int>();
		/// <summary>
		/// Maps a material block name to the shader index assigned when it was first seen, so later
		/// geometry with the same key reuses "shader_&lt;index&gt;" instead of adding a new
		/// material and shader.
		/// </summary>
		protected Dictionary<string, int> m_oMatterialDescription = new Dictionary<string, int>();
		/// <summary>
		/// Keyed by layer name; IsLayerVisible treats a layer missing from here as hidden.
		/// </summary>
		Dictionary<string, Layer> m_oLayers = new Dictionary<string, Layer>();
		/// <summary>
		/// Offsets by unit code used by GetImageFace to push an image quad off its plane; filled
		/// once by InitImageOffsets.
		/// </summary>
		Dictionary<int, double> m_oImageOffsets = new Dictionary<int, double>();
		/// <summary>
		/// Transforms keyed by name; DoInsert3DObject looks them up by the geometry's component
		/// name and uses them as the model node's parent transform. GeneratePDF does not clear
		/// them.
		/// </summary>
		Dictionary<string, BBMatrix44> m_oComponentInstanceTransforms = new Dictionary<string, BBMatrix44>();
		/// <summary>
		/// Instances registered by AddComponentInstanceInfo; AddComponentInstancesWithParent
		/// selects them by parent name to walk the hierarchy.
		/// </summary>
		List<ComponentInfo> m_oComponentInstances = new List<ComponentInfo>();

		/// <summary>
		/// Nesting depth of SetGroupInfo calls minus EndGroup calls; it controls when
		/// m_bHiddenGroup is reset.
		/// </summary>
		Int32 m_GroupLevel = 0;
		/// <summary>
		/// Applied to every edge vertex in DoInsertPolyLine when it is not the identity.
		/// </summary>
		BBMatrix44 m_oTransformMatrix = BBMatrix44.Identity;

		List<string> m_oGroupTransforms = new List<string>(); // matrices of any groups the geometry is created in
		List<string> m_oGroupsIn3DModelTree = new List<string>(); // 3D model tree
		List<string> m_oBlockClodMeshNames = new List<string>(); // Block-CLOD meshes in a u3d
		List<string> m_oModelNodeNames = new List<string>(); // model nodes in a u3d

		/// <summary>
		/// Camera-to-world matrix computed by UpdateCamera and copied into the view node's parent
		/// by AddViewNode, so UpdateCamera has to run first.
		/// </summary>
		protected BBMatrix44 m_oCameraToWorld = BBMatrix44.Identity;

		// storing geometry information
		string m_sComponentName = String.Empty;

		/// <summary>
		/// Filter used by AddObjectToU3D: when empty, every named component passes; otherwise only
		/// listed names and unnamed geometry pass.
		/// </summary>
		List<string> m_oComponentsToDisplay = new List<string>();
		/// <summary>
		/// Transform strings of the groups currently open that had a non-empty transform; a
		/// snapshot is handed to each GeometryInfo and ComponentInfo created while they are open.
		/// </summary>
		Stack<string> m_oGroupTransformStack = new Stack<string>();
		/// <summary>
		/// One entry per open group recording whether that group pushed onto
		/// m_oGroupTransformStack, so EndGroup pops only its own entry.
		/// </summary>
		Stack<bool> m_oGroupPushedStack = new Stack<bool>();
		/// <summary>
		/// Top entry is the model-tree group under which UpdateModelTreeGroup parents newly created
		/// group nodes.
		/// </summary>
		Stack<string> m_sModelTreeParentGroupNodeNames = new Stack<string>();
		/// <summary>
		/// Pipe-separated camera description: position, target and up as "x,y,z" in invariant
		/// culture, then "True" for perspective, the field of view and the orthographic height.
		/// </summary>
		String m_sCamera = String.Empty;
		/// <summary>
		/// Transform of the latest SetGroupInfo call, cleared by EndGroup. While it is non-empty,
		/// new faces and edges record the last index of m_oGroupTransforms.
		/// </summary>
		String m_sGroupTransform = String.Empty;
		string m_sFilename = String.Empty;

		protected int m_iLinesetCount = 0;

		/// <summary>
		/// Corner positions of the face being built, filled by AddVertex and cleared by EndFace.
		/// </summary>
		List<BBVector3> m_oFace = new List<BBVector3>();
		List<BBVector2> m_oTextureCoordinate = new List<BBVector2>();
		/// <summary>
		/// Back-side texture coordinates of the face being built; AddFace reads them in reverse
		/// together with the reversed vertices.
		/// </summary>
		List<BBVector2> m_oBackTextureCoordinate = new List<BBVector2>();

		/// <summary>
		/// Flat x,y,z triplets read by AddDummyComponents; the length must be a multiple of three.
		/// </summary>
		public double[] m_oVertexCoords = new double[0];
		public Int32 [] m_oVertexIndices = new int[0];
		public BBColor4 m_defaultColor = new BBColor4();

		private int m_iObjCount = 0;

		/// <summary>
		/// The event handler is attached here so that DoGenerateU3DFileStub's Invoke reaches
		/// DoGenerateU3DFile.
		/// </summary>
		public _3DModel()
		{
			GenerateU3DEvent += new GenerateU3DDelegate(DoGenerateU3DFile);
			InitComponentsToDisplay();
			InitImageOffsets();
		}

		void InitComponentsToDisplay()
		{
		}

		public void SetCamera(string pCamera)
		{
			m_sCamera = pCamera;
		}

		public bool ProcessingLinkedFiles { get; set; }

		/// <summary>
		/// Form.Invoke runs the event, and so DoGenerateU3DFile, synchronously on the form's
		/// thread; this method returns true whatever that call returned.
		/// </summary>
		public bool DoGenerateU3DFileStub(string fileName, int postprocessing, Form pCallback)
		{
			m_oCallback = (IProgressCallback)pCallback;
			pCallback.Invoke(GenerateU3DEvent, fileName, postprocessing);
			return true;
		}

		bool IsDefaultPinkLayerColor(BBColor4 pColor)
		{
			// Checks for the fallback pink, red 1 with green and blue within 0.01 of 0.33.
			return (pColor.Red == 1.0f && Math.Abs(0.33 - pColor.Green) < 0.01 && Math.Abs(0.33 - pColor.Blue) < 0.01);
		}

		internal delegate bool GenerateU3DDelegate(string outputFileName, int postprocessing);
		internal event GenerateU3DDelegate GenerateU3DEvent;

		/// <summary>
		/// Fills the offset table once; the early return prevents duplicate-key exceptions from Add
		/// on a repeated call.
		/// </summary>
		void InitImageOffsets()
		{
			if (m_oImageOffsets.Count > 0)
			{
				return;
			}
			m_oImageOffsets.Add(0, 0.11);
			m_oImageOffsets.Add(1, 0.009167);
			m_oImageOffsets.Add(2, 2.794);
			m_oImageOffsets.Add(3, 0.2794);
			m_oImageOffsets.Add(4, 0.002794);
		}

		/// <summary>
		/// A material with the key wins; otherwise a layer with the same key supplies the color
		/// unless that color is the fallback pink. With no match, pColor is left as passed in.
		/// </summary>
		void UpdateColor(string pMaterial, ref BBColor4 pColor)
		{
			if (m_oMaterials.ContainsKey(pMaterial))
			{
				pColor = m_oMaterials[pMaterial].m_oColor;
			}
			else if (m_oLayers.ContainsKey(pMaterial))
			{
				if (!IsDefaultPinkLayerColor(m_oLayers[pMaterial].m_oColor))
				{
					pColor = m_oLayers[pMaterial].m_oColor;
				}
			}
		}

		/// <summary>
		/// Picks a material key (the texture file name if there is one, else the geometry color's
		/// ARGB value as text, else a fixed name), builds the color, and creates a material plus
		/// lit shader the first time that key appears. The model node is then bound to
		/// "shader_&lt;index&gt;". The returned index feeds OriginalShadingID in the mesh and
		/// line-set descriptions, and the final diffuse color is returned for line sets.
		/// </summary>
		protected int DoAttachShaderModifier(U3DFile u3d, U3DBlockModelNode newModelNode, bool pIsEdge, GeometryInfo pGeometryInfo, ComponentInfo pComponentInfo, out BBColor4 diffuseColor)
		{
			U3DBlockMaterialResource block = U3DBlockMaterialResource.GetDefault(null);
			
			// Edges take black RGB and keep the geometry's alpha, or are opaque without geometry
			// info. UpdateColor can still replace both from a material or layer with a matching key.
			float fRed = (pIsEdge) ? 0 : (float)pGeometryInfo.m_oColor.Red;
			float fGreen = (pIsEdge) ? 0 : (float)pGeometryInfo.m_oColor.Green;
			float fBlue = (pIsEdge) ? 0 : (float)pGeometryInfo.m_oColor.Blue;
			string materialKey = (pGeometryInfo != null) ? pGeometryInfo.m_oColor.ToArgb().ToString() : String.Empty;

			if (pGeometryInfo != null && !String.IsNullOrEmpty(pGeometryInfo.m_sTextureFileName))
			{
				materialKey = Path.GetFileName(pGeometryInfo.m_sTextureFileName);
			}
			if (!String.IsNullOrEmpty(materialKey))
			{
				block.SetName(materialKey);
			}
			else
			{
				if (pIsEdge)
				{
					block.SetName("Edges");
				}
				else
				{
					block.SetName("MaterialNone");
				}
			}

			BBColor4 color = (pGeometryInfo != null) ? new BBColor4((float)pGeometryInfo.m_oColor.Alpha, fRed, fGreen, fBlue) : new BBColor4(fRed, fGreen, fBlue);
			UpdateColor(materialKey, ref color);

			block.DiffuseColor = new BBColor4(color.Red, color.Green, color.Blue);
			block.Opacity = color.Alpha;
			diffuseColor = block.DiffuseColor;
			
			Int32 index = 0;
			string name = block.Name;

			//insert a new lit shader for the new material
			if (!m_oMatterialDescription.ContainsKey(name))
			{
				// The index comes from the palette size before the block is added, minus one; with
				// N entries already present the material is numbered N-1, and callers add one back
				// for OriginalShadingID.
				index = u3d.MaterialResourcePalette.Count - 1;
				m_oMatterialDescription.Add(name, index);
				u3d.MaterialResourcePalette.Add(block.Name, block);

				U3DBlockLitTextureShader shader = U3DBlockLitTextureShader.GetDefault(null);
				shader.SetName("shader_" + index);
				shader.SetMaterialName(block.Name);
				// Textures are attached only when the shader is first created, so geometry that
				// later shares the same key reuses that texture.
				if (pGeometryInfo != null && !string.IsNullOrEmpty(pGeometryInfo.m_sTextureFileName))
				{
					if (File.Exists(pGeometryInfo.m_sTextureFileName))
					{
						// The shader takes an eight-slot texture array; only slot 0 is filled.
						U3DTextureInformation[] textures = new U3DTextureInformation[8];
						textures[0] = BuildU3DTextureInformation(u3d, pGeometryInfo, pComponentInfo);
						shader.SetTextureInformation(textures);
					}
					else
					{
						SelviDex.PushbuttonPub.log.Debug("3DModel.DoAttachShaderModifier", "Texture file not found: " + pGeometryInfo.m_sTextureFileName);
					}
				}
				u3d.LitTextureShaderResourcePalette.Add(shader.Name, shader);
			}
			else
			{
				index = m_oMatterialDescription[name];
			}
			//modifier
			newModelNode.SetShadingModifier("shader_" + index, ShaderAttribFlags.Mesh | ShaderAttribFlags.Line);

			return index;
		}

		/// <summary>
		/// Embeds the texture file as PNG data in a new texture resource named from the palette
		/// count before insertion (texture_0, texture_1, ...), and returns texture information that
		/// replaces the underlying color with the texture.
		/// </summary>
		private U3DTextureInformation BuildU3DTextureInformation(U3DFile pFile, GeometryInfo pGeometryInfo, ComponentInfo pComponentInfo)
		{
			string textureName = "texture_" + pFile.TextureResourcePalette.Count;
			U3DBlockTextureResource block = U3DBlockTextureResource.GetDefault(pFile);
			block.SetName(textureName);
			MemoryStream memStream = new MemoryStream();
			// The bitmap is disposed right after encoding, which releases the file; the PNG bytes
			// remain in the memory stream.
			using (Bitmap bitmap = new Bitmap(pGeometryInfo.m_sTextureFileName))
			{
				bitmap.Save(memStream, ImageFormat.Png);
			}
			byte[] contData = memStream.ToArray();
			memStream.Close();

			U3DBlockTextureContinuation textureCont = new U3DBlockTextureContinuation(pFile, textureName, contData);
			block.SetContinuation(textureCont);
			pFile.TextureResourcePalette.Add(textureName, block);

			return new U3DTextureInformation(textureName)
			{
				BlendFunction = U3DTextureInformation.BlendFunctionType.Replace
			};
		}

		/// <summary>
		/// Parses 16 comma-separated numbers in row order M11..M44 using the current culture. Fewer
		/// than 16 values throws IndexOutOfRangeException, and text that does not parse throws
		/// FormatException.
		/// </summary>
		BBMatrix44 GetTransformationMatrix(string pStrMatrix)
		{
			string[] stringArray = pStrMatrix.Split(',');

			BBMatrix44 newMatrix = BBMatrix44.Identity;
			newMatrix.M11 = Convert.ToDouble(stringArray[0]);
			newMatrix.M12 = Convert.ToDouble(stringArray[1]);
			newMatrix.M13 = Convert.ToDouble(stringArray[2]);
			newMatrix.M14 = Convert.ToDouble(stringArray[3]);
			newMatrix.M21 = Convert.ToDouble(stringArray[4]);
			newMatrix.M22 = Convert.ToDouble(stringArray[5]);
			newMatrix.M23 = Convert.ToDouble(stringArray[6]);
			newMatrix.M24 = Convert.ToDouble(stringArray[7]);
			newMatrix.M31 = Convert.ToDouble(stringArray[8]);
			newMatrix.M32 = Convert.ToDouble(stringArray[9]);
			newMatrix.M33 = Convert.ToDouble(stringArray[10]);
			newMatrix.M34 = Convert.ToDouble(stringArray[11]);
			newMatrix.M41 = Convert.ToDouble(stringArray[12]);
			newMatrix.M42 = Convert.ToDouble(stringArray[13]);
			newMatrix.M43 = Convert.ToDouble(stringArray[14]);
			newMatrix.M44 = Convert.ToDouble(stringArray[15]);

			return newMatrix;
		}

		/// <summary>
		/// Returns the cached node for a name or creates and caches one, so all lookups of a name
		/// share the same object and counter.
		/// </summary>
		private ParentNode GetU3DParentNode(string pName)
		{
			if (m_oU3DParentNodes.ContainsKey(pName))
			{
				return m_oU3DParentNodes[pName];
			}
			else
			{
				ParentNode node = new ParentNode(new U3DParentNode(pName));
				m_oU3DParentNodes[pName] = node;
				return node;
			}
		}

		/// <summary>
		/// Records the name in m_oGroupsIn3DModelTree, which UpdateModelTreeGroup and the instance
		/// walk check to avoid creating the group again.
		/// </summary>
		private U3DBlockGroupNode AddModelTreeGroupNode(U3DFile pU3DFile, string pName)
		{
			U3DBlockGroupNode group = new U3DBlockGroupNode(pName);
			pU3DFile.NodePalette.Add(pName, group);
			m_oGroupsIn3DModelTree.Add(pName);
			return group;
		}

		/// <summary>
		/// An empty component name maps to "Geometry". A group that does not yet exist is created
		/// and parented under the name on top of m_sModelTreeParentGroupNodeNames, so that stack
		/// must not be empty at this point.
		/// </summary>
		private string UpdateModelTreeGroup(string pComponentName, U3DFile pU3DFile)
		{
			string modelTreeGroupName = Get3DModelTreeGroupName(pComponentName);
			if (!String.IsNullOrEmpty(modelTreeGroupName))
			{
				if (!m_oGroupsIn3DModelTree.Contains(modelTreeGroupName))
				{
					U3DBlockGroupNode newGroup = AddModelTreeGroupNode(pU3DFile, modelTreeGroupName);
					var parentNode = GetU3DParentNode(m_sModelTreeParentGroupNodeNames.Peek());
					newGroup.SetParentNode(parentNode.m_U3DParentNode);
				}
			}
			return modelTreeGroupName;
		}

		/// <summary>
		/// Adds a model node that references the named mesh resource, parents it to the group with
		/// pComponentTransform, and records the node name so UpdateNodeNames can detect later
		/// clashes.
		/// </summary>
		private U3DBlockModelNode AddNewModelNode(U3DFile pU3DFile, string pName, string pBlockClodMeshName, string modelTreeGroupName, BBMatrix44 pComponentTransform, bool pIsComponent)
		{
			var parentNode = GetU3DParentNode(modelTreeGroupName);
			// Counts the children attached under this group name through the shared cached node.
			parentNode.m_count++;
			#region build node
			U3DBlockModelNode newModelNode = new U3DBlockModelNode(pName, pBlockClodMeshName);
			U3DParentNode newPNode = new U3DParentNode(modelTreeGroupName, pComponentTransform);
			newModelNode.SetParentNode(newPNode);
			#endregion
			pU3DFile.NodePalette.Add(pName, newModelNode);
			m_oModelNodeNames.Add(pName);
			return newModelNode;
		}

		/// <summary>
		/// The node takes the component name. If a node with that name exists, node and mesh are
		/// both renamed to "&lt;component&gt; &lt;ARGB&gt;", so a second color of a component gets
		/// its own node and mesh. Otherwise the mesh name passed in is left unchanged.
		/// </summary>
		private void UpdateNodeNames(GeometryInfo pGeometryInfo, ref string pModelNodeName, ref string pBlockClodMeshName)
		{
			pModelNodeName = pGeometryInfo.m_sComponentName;
			if (m_oModelNodeNames.Contains(pModelNodeName))
			{
				pModelNodeName = pGeometryInfo.m_sComponentName + ' ' + pGeometryInfo.m_oColor.ToArgb().ToString();
				pBlockClodMeshName = pModelNodeName;
			}
		}

		/// <summary>
		/// Builds one model node and, unless the mesh name was used before, one CLOD mesh from a
		/// list of indexed faces that share a material. Vertices of all faces go into one list;
		/// each face's 1-based indices are shifted into it and read in groups of three as
		/// triangles. A node and shader are always attached before the duplicate or empty-geometry
		/// returns, so repeated geometry reuses an existing mesh.
		/// </summary>
		protected void DoInsert3DObject(U3DFile u3d, string parent, List<GeometryInfo> pObject, BBMatrix44 pComponentTransform, ComponentInfo pComponentInfo)
		{
			U3DBlockModelNode newModelNode;

			// Passing an empty name places every mesh node under the "Geometry" group.
			string modelTreeGroupName = UpdateModelTreeGroup(String.Empty, u3d);
			bool nativeComponent = false;

			bool pIsNegativelyScaled = MatrixUtil.NegativelyScaled(pComponentTransform);
			string modelNodeName = String.Empty;

			// The mesh name is the component name up to its first colon: "Bolt:2" becomes "Bolt",
			// so instances of one part share one mesh.
			string mangledName = pObject[0].m_sComponentName;
			if (mangledName.Contains(":"))
			{
				mangledName = pObject[0].m_sComponentName.Remove(pObject[0].m_sComponentName.IndexOf(":"));
			}
			Material mtl = null;
			if (m_oMaterials.ContainsKey(pObject[0].GetNamedColor(pComponentInfo, m_bColorByLayer)))
			{
				mtl = m_oMaterials[pObject[0].GetNamedColor(pComponentInfo, m_bColorByLayer)];
			}

			#region update the transformation matrix
			// A transform registered for this component name becomes the model node's parent
			// transform; without one the node keeps the identity.
			BBMatrix44 transform = BBMatrix44.Identity;
			if (m_oComponentInstanceTransforms.ContainsKey(pObject[0].m_sComponentName))
			{
				transform = m_oComponentInstanceTransforms[pObject[0].m_sComponentName];
			}
			#endregion
			#region update model node and block-CLOD mesh names
			UpdateNodeNames(pObject[0], ref modelNodeName, ref mangledName);
			#endregion
			#region create a new model node for the new 
			newModelNode = AddNewModelNode(u3d, modelNodeName, mangledName, modelTreeGroupName, transform, nativeComponent);
			#endregion

			BBColor4 diffuseColor;
			int matIndex = DoAttachShaderModifier(u3d, newModelNode, false, pObject[0], pComponentInfo, out diffuseColor);

			// Mesh data is built only for the first node that uses a mesh name; later nodes just
			// point at it. Unnamed geometry skips this check.
			if (!string.IsNullOrEmpty(pObject[0].m_sComponentName))
			{
				if (m_oBlockClodMeshNames.Contains(mangledName))
				{
					return;
				}
			}
			m_oBlockClodMeshNames.Add(mangledName);

			List<U3DBaseFace> faces = new List<U3DBaseFace>();
			List<BBVector3> vertices = new List<BBVector3>();
			List<U3DTextureCoord> textureCoords = new List<U3DTextureCoord>();
			List<uint[]> textureIndices = new List<uint[]>();
			List<int> faceFlattened = new List<int>();

			int vertCount;
			int flattenedStart;
			// vertCount and flattenedStart mark where this face's vertices and indices begin in
			// the shared lists.
			foreach (GeometryInfo face in pObject)
			{
				vertCount = vertices.Count;
				flattenedStart = faceFlattened.Count;
				UpdateVertices(pIsNegativelyScaled, face, pComponentTransform, vertices);

				if (!String.IsNullOrEmpty(face.m_sTextureFileName))
				{
					foreach (BBVector2 xy in face.m_oTextureCoords)
					{
						AddTextureCoord(xy.X, xy.Y, face.m_dTextureScalar, ref textureCoords);
					}
				}
				foreach (int ci in face.m_oVertexIndices)
				{
					// Indices are 1-based and local to the face. For example a first face with 3
					// vertices and indices 1,2,3 gives 0,1,2; the next face starts at vertCount 3,
					// so its indices 1,2,3 become 3,4,5.
					faceFlattened.Add((vertCount + ci - 1));
				}
				// One texture index array per corner: textured faces reuse the position index as
				// the texture coordinate index, which relies on one texture coordinate per vertex;
				// untextured faces get an empty array.
				foreach(int ci in faceFlattened.Skip(flattenedStart))
				{
					if (!String.IsNullOrEmpty(face.m_sTextureFileName))
					{
						textureIndices.Add(new List<uint>{ (uint)ci }.ToArray());
					}
					else
					{
						textureIndices.Add(new uint[] { });
					}
				}
			}
			BBVector3[] u3dVertices = vertices.ToArray();
			Int32 vertexCount = 0;
			if (faceFlattened != null)
			{
				// Holds the number of triangles, not vertices: 9 flattened indices give 3
				// triangles, and a remainder of 1 or 2 indices is dropped.
				vertexCount = faceFlattened.Count() / 3;
			}

			int face3index = 0;

			for (Int32 i = 0; i < vertexCount; i++)
			{
				#region Build Faces
				U3DBaseCornerInfo[] faceFormat = new U3DBaseCornerInfo[3];

				// the first
				faceFormat[0] = new U3DBaseCornerInfo();
				faceFormat[0].PositionIndex = (uint)faceFlattened[face3index];
				faceFormat[0].NormalIndex = 0;
				// vertexIndexBuffer is an int[], faceFormat[] expects an uint[].
				faceFormat[0].TextureCoordIndex = textureIndices[face3index];

				// the next
				faceFormat[1] = new U3DBaseCornerInfo();
				faceFormat[1].PositionIndex = (uint)faceFlattened[face3index + 1];
				faceFormat[1].NormalIndex = 0;
				// create a uint[] per corner.
				faceFormat[1].TextureCoordIndex = textureIndices[face3index + 1];

				// the next
				faceFormat[2] = new U3DBaseCornerInfo();
				faceFormat[2].PositionIndex = (uint)faceFlattened[face3index + 2];
				faceFormat[2].NormalIndex = 0;
				// create a uint[] per corner.
				faceFormat[2].TextureCoordIndex = textureIndices[face3index + 2];

				U3DBaseFace f = new U3DBaseFace(0, faceFormat);
				faces.Add(f);
				face3index += 3;
				#endregion
			}

			int faceCount = faces.Count;
			// No triangles means no mesh resource; the model node and shader added above stay in
			// the file.
			if (faceCount == 0)
			{
				return;
			}
			U3DBlockCLODMesh componentMdlRes = (U3DBlockCLODMesh)U3DBlockCLODMesh.GetDefault(null);
			componentMdlRes.SetName(mangledName);
			U3DShadingDescription shadingDescr = new U3DShadingDescription();
			// Shifts the shader index back by one to match how DoAttachShaderModifier numbered it.
			shadingDescr.OriginalShadingID = (uint)(matIndex + 1);
			if (!string.IsNullOrEmpty(pObject[0].m_sTextureFileName))
			{
				// One two-dimensional texture coordinate layer is declared only when the first
				// face has a texture file.
				shadingDescr.TextureCoordDimensions = new List<uint>() { 2 };
			}
			componentMdlRes.AddShadingDescription(shadingDescr);
			int count = u3dVertices.Length;
			// Builds new vector instances for the mesh continuation rather than passing the
			// collected list's elements.
			BBVector3[] vertArr = new BBVector3[count];
			for (Int32 i = 0 ; i < count; i++)
			{
				vertArr[i] = new BBVector3(u3dVertices[i].X, u3dVertices[i].Y, u3dVertices[i].Z);
			}
			componentMdlRes.AddContinuation(new U3DBlockCLODMeshContinuation(componentMdlRes, mangledName, vertArr, null, faces.ToArray(), new BBColor4[] { }, new BBColor4[] { }, textureCoords.ToArray()));
			u3d.ModelResourcePalette.Add(mangledName, componentMdlRes);

			m_iObjCount++;
		}

		/// <summary>
		/// When the transform mirrors geometry, the vertices are transformed and their order
		/// reversed so that the winding, and with it the facing side, stays consistent. Otherwise
		/// the face's own vertices are added untransformed.
		/// </summary>
		private void UpdateVertices(bool pIsNegativelyScaled, GeometryInfo pFace, BBMatrix44 pTransform, List<BBVector3> pVertices)
		{
			if (pIsNegativelyScaled)
			{
				BBVector3[] transformedVertices = pFace.m_oVertices.ToArray();
				DoTransformVertices(ref transformedVertices, pTransform);
				List<BBVector3> vertices = transformedVertices.ToList();
				vertices.Reverse();
				pVertices.AddRange(vertices);
			}
			else
			{
				pVertices.AddRange(pFace.m_oVertices);
			}
		}

		/// <summary>
		/// Divides both coordinates by the face's scalar; with a scalar of 2, (4, 6) becomes (2,
		/// 3).
		/// </summary>
		private void AddTextureCoord(double pU, double pV, double pTextureScalar, ref List<U3DTextureCoord> pTextureCoords)
		{
			U3DTextureCoord textureCoord = new U3DTextureCoord();
			textureCoord.U = pU / pTextureScalar;
			textureCoord.V = pV / pTextureScalar;
			pTextureCoords.Add(textureCoord);
		}
		
		/// <summary>
		/// Joins the vertices of all edges of one list into a single line set where each
		/// consecutive pair is one line. It gets its own model node named "&lt;component&gt; Edges"
		/// and a shader built without geometry info. Every position carries the same diffuse color
		/// returned by that shader setup.
		/// </summary>
		protected void DoInsertPolyLine(U3DFile u3d, List<GeometryInfo> pEdges, BBMatrix44 pComponentTransform, ComponentInfo pComponentInfo)
		{
			if (pEdges.Count == 0)
			{
				return;
			}
			List<BBVector3> verticies = new List<BBVector3>();

			foreach (GeometryInfo edge in pEdges) 
			{
				verticies.AddRange(edge.m_oVertices);
			}

			// An odd vertex count is evened out by repeating the last vertex; 5 vertices become 6,
			// which gives 3 lines, the last one of zero length.
			if (verticies.Count % 2 == 1)
			{
				verticies.Add(verticies[verticies.Count - 1]);
			}

			U3DBlockModelNode newModelNode;
			string mangledEdgeName = "Surface";

			string modelTreeGroupName = UpdateModelTreeGroup(pEdges[0].m_sComponentName, u3d);

			// The edge set is named after the first edge's component, so all edges of a list are
			// treated as one component.
			mangledEdgeName = pEdges[0].m_sComponentName + ' ' + "Edges";		
			m_iLinesetCount++;

			BBMatrix44 newTransform = BBMatrix44.Identity;
			newTransform = m_oTransformMatrix;

			bool nativeComponent = !String.IsNullOrEmpty(pEdges[0].m_sComponentName);
			// All edge nodes go under the model-tree group of the component name, created on first
			// use below the current parent group.
			newModelNode = AddNewModelNode(u3d, mangledEdgeName, mangledEdgeName, modelTreeGroupName, pComponentTransform, nativeComponent);

			BBColor4 diffuseColor;
			// With null geometry info the edge material key is empty, so it is named "Edges" with
			// black, opaque color unless a material or layer keyed by the empty string overrides
			// it.
			int matIndex = DoAttachShaderModifier(u3d, newModelNode, true, null, pComponentInfo, out diffuseColor);

			// As with meshes, a named edge set is built once; the node added above then refers to
			// the existing line set.
			if (!string.IsNullOrEmpty(pEdges[0].m_sComponentName))
			{
				if (m_oBlockClodMeshNames.Contains(mangledEdgeName))
				{
					return;
				}
			}

			m_oBlockClodMeshNames.Add(mangledEdgeName);
			BBVector3[] u3dVertices = verticies.ToArray();
			
			if (!newTransform.IsIdentity())
			{
				// the idea here is to transform our vertices by our transform, so our geometry ends in the correct place
				BBVector3.TransformCoordinate(ref u3dVertices, ref newTransform);
			}
			U3DBlockLineSet lineSet = (U3DBlockLineSet)U3DBlockLineSet.GetDefault(null);
			int count = u3dVertices.Length;
			BBVector3[] vertices = new BBVector3[count];
			for (Int32 i = 0; i < count; i++)
			{
				vertices[i] = new BBVector3(u3dVertices[i].X, u3dVertices[i].Y, u3dVertices[i].Z);
			}
			lineSet.Positions = vertices;
			lineSet.PositionCount = (uint)u3dVertices.Length;

			// Positions are paired in order, so the line count is half the position count.
			lineSet.LineSetDescription.LineCount = lineSet.PositionCount / 2;
			lineSet.LineSetDescription.PositionCount = lineSet.PositionCount;

			// lineset continuation
			U3DBlockLineSetContinuation lineSetCont = new U3DBlockLineSetContinuation(lineSet, mangledEdgeName, vertices);
			lineSet.SetContinuation(lineSetCont);

			lineSet.SetName(mangledEdgeName);
			lineSet.DiffuseColors = new BBColor4[lineSet.PositionCount];
			lineSet.DiffuseColorsList = new List<BBColor4>();

			// Each position gets its own copy of the single diffuse color, so both array and list
			// hold PositionCount entries.
			for (Int32 j = 0; j < (long)lineSet.PositionCount; j++)
			{
				lineSet.DiffuseColors[j] = diffuseColor;
				lineSet.DiffuseColorsList.Add(diffuseColor);
			}
			lineSet.LineSetDescription.DiffuseColorCount = lineSet.PositionCount;
			lineSet.DiffuseCount = lineSet.PositionCount;

			// Each line's two color indices point at its own endpoints; with one color per
			// position, each index matches its position.
			foreach (U3DNewLineInfo lineInfo in lineSet.LineInfo)
			{
				lineInfo.HasDiffuseColors[0] = true;
				lineInfo.HasDiffuseColors[1] = true;
				lineInfo.DiffuseColorIndices[0] = lineInfo.FirstPositionIndex;
				lineInfo.DiffuseColorIndices[1] = lineInfo.SecondPositionIndex;
			}
			U3DShadingDescription shadingDescr = new U3DShadingDescription();
			shadingDescr.Attributes = U3DShadingDescription.ShadingFlags.Diffuse;
			// Same off-by-one pairing with the material index as in DoInsert3DObject.
			shadingDescr.OriginalShadingID = (uint)(matIndex + 1);
			lineSet.LineSetDescription.AddShadingDescription(shadingDescr);

			u3d.ModelResourcePalette.Add(lineSet.Name, lineSet);
			m_iObjCount++;
		}

		/// <summary>
		/// Skips the transform when the matrix is the identity; otherwise transforms the array in
		/// place.
		/// </summary>
		private void DoTransformVertices(ref BBVector3[] pVertices, BBMatrix44 pTransformationMatrix)
		{
			if(pTransformationMatrix.IsIdentity())
			{
				return;
			}
			BBMatrix44 transformationMatrix = pTransformationMatrix;
			BBVector3.TransformCoordinate(ref pVertices, ref transformationMatrix);
		} 

		/// <summary>
		/// Creates a new GeometryInfo with the transformed positions and the original's other data
		/// and adds it to pComponent. It passes the current group stack rather than the one
		/// recorded with the original.
		/// </summary>
		private void TransformGeometryInfo(List<BBVector3> pVertices, BBMatrix44 pTransformationMatrix, GeometryInfo pGeometryInfo, ref List<GeometryInfo> pComponent)
		{
			BBVector3[] verticesArray = pVertices.ToArray();
			DoTransformVertices(ref verticesArray, pTransformationMatrix);

			GeometryInfo newGeometryInfo = new GeometryInfo(verticesArray.ToList(), pGeometryInfo.m_oTextureCoords, pGeometryInfo.m_sMaterial, 
				pGeometryInfo.m_sComponentName, pGeometryInfo.m_sLayer, pGeometryInfo.m_nGroupTransformIndex, pGeometryInfo.m_id, pGeometryInfo.m_bHidden, m_oGroupTransformStack);
			pComponent.Add(newGeometryInfo);
		}

		/// <summary>
		/// Multiplies the matrix by each listed transform in order, skipping strings that textually
		/// equal IDENTITY; for transforms A then B the result is pMatrix * A * B.
		/// </summary>
		private void DoUpdateMatrix(List<String> pTransforms, ref Mirilix.Core.NORTEVEX.BBMatrix44 pMatrix)
		{
			foreach (string strMatrix in pTransforms)
			{
				if(strMatrix != IDENTITY)
				{
					BBMatrix44 transform = GetTransformationMatrix(strMatrix);
					pMatrix = pMatrix * transform;
				}
			}
		}

		/// <summary>
		/// A null list leaves the matrix unchanged.
		/// </summary>
		private void UpdateMatrix(List<String> pTransforms, ref Mirilix.Core.NORTEVEX.BBMatrix44 pMatrix)
		{
			if (pTransforms != null)
			{
				DoUpdateMatrix(pTransforms, ref pMatrix);
			}
		}

		/// <summary>
		/// Composes the geometry's own group transforms starting from the identity and adds a
		/// transformed copy to pComponent; the u3d, pIsFace, pComponentInfo and pTransforms
		/// arguments do not affect the result.
		/// </summary>
		private void InsertTransformedComponents(U3DFile u3d, GeometryInfo pGeometryInfo, bool pIsFace, ComponentInfo pComponentInfo, List<string> pTransforms, ref List<GeometryInfo> pComponent)
		{
			BBVector3[] verticesArray = pGeometryInfo.m_oVertices.ToArray();
			List<BBVector3> vertices = verticesArray.ToList();

			BBMatrix44 newTransform = BBMatrix44.Identity;
			DoUpdateMatrix(pGeometryInfo.m_oGroupTransforms, ref newTransform);
			TransformGeometryInfo(vertices, newTransform, pGeometryInfo, ref pComponent);
		}

		/// <summary>
		/// Multiplies the geometry's group transforms in order; the first one replaces the identity
		/// directly, which gives the same product as multiplying. A transformed copy then goes into
		/// the list.
		/// </summary>
		private void ApplyGroupTransform(GeometryInfo pGeometryInfo, ref List<GeometryInfo> pListGeometryInfo)
		{
			BBMatrix44 transform = BBMatrix44.Identity;
			foreach (string str in pGeometryInfo.m_oGroupTransforms)
			{
				BBMatrix44 newTransformation = GetTransformationMatrix(str);
				if (transform.IsIdentity())
				{
					transform = newTransformation;
				}
				else
				{
					transform *= newTransformation;
				}
			}
			BBVector3[] verticesArray = pGeometryInfo.m_oVertices.ToArray();
			List<BBVector3> vertices = verticesArray.ToList();
			TransformGeometryInfo(vertices, transform, pGeometryInfo, ref pListGeometryInfo);
		}

		/// <summary>
		/// Depth-first walk over component instances whose parent is pParent; each visible
		/// instance's geometry lists are added, then its children. The instance's transform strings
		/// are put at the front of pTransforms for the recursive call and removed afterwards, so
		/// each level sees its ancestors' transforms in front of its own.
		/// </summary>
		private void AddComponentInstancesWithParent(U3DFile u3d, string pParent, bool pIsEdges, ref List<string> pTransforms)
		{
			string modelTreeGroupName = Get3DModelTreeGroupName(pParent);
			if(m_oGroupsIn3DModelTree.Contains(modelTreeGroupName))
			{
				m_sModelTreeParentGroupNodeNames.Push(modelTreeGroupName);
			}
			FindComponentInstancesWithParent finder = new FindComponentInstancesWithParent(pParent);
			List<ComponentInfo> componentInstances = m_oComponentInstances.FindAll(finder.HasParent);
			foreach (ComponentInfo instance in componentInstances)
			{
				if (!instance.m_bHidden && IsLayerVisible(instance.m_sLayer))
				{
					if (pIsEdges)
					{
						AddGeometriesToU3D(u3d, instance, pIsEdges, m_oEdgeComponents, pTransforms);
					}
					else
					{
						AddGeometriesToU3D(u3d, instance, pIsEdges, m_oComponents, pTransforms);
					}

					// The count is taken before InsertRange so RemoveRange removes exactly the
					// entries this instance added, even if the recursion changed the list in
					// between and restored it.
					Int32 transformsCount = instance.m_oTransformStrs.Count;
					pTransforms.InsertRange(0, instance.m_oTransformStrs);
					AddComponentInstancesWithParent(u3d, instance.m_sComponentName, pIsEdges, ref pTransforms);
					pTransforms.RemoveRange(0, transformsCount);
				}
			}
			// The model-tree parent is popped only when the top entry equals pParent itself; for
			// the root call pParent is empty while the name pushed was "Geometry", so that entry
			// is left in place.
			if (pParent == m_sModelTreeParentGroupNodeNames.Peek())
			{
				m_sModelTreeParentGroupNodeNames.Pop();
			}
		}

		/// <summary>
		/// Pushes the root "Geometry" group as parent when it exists, adds the top-level lists with
		/// no component info, then walks instances starting from those with an empty parent name.
		/// </summary>
		private void DoAddGeometries(U3DFile u3d, bool pIsEdges, List<List<GeometryInfo>> pGeometries)
		{
			string modelTreeGroupName = Get3DModelTreeGroupName(String.Empty);
			if (m_oGroupsIn3DModelTree.Contains(modelTreeGroupName))
			{
				m_sModelTreeParentGroupNodeNames.Push(modelTreeGroupName);
			}
			AddGeometriesToU3D(u3d, null, pIsEdges, pGeometries, null);
			List<String> version3DTransforms = new List<String>(); //version3 component transformations
			AddComponentInstancesWithParent(u3d, String.Empty, pIsEdges, ref version3DTransforms);
		}


		/// <summary>
		/// Each inner list becomes one mesh or one line set, depending on pIsEdges.
		/// </summary>
		private void AddGeometriesToU3D(U3DFile u3d, ComponentInfo pComponentInfo, bool pIsEdges, List<List<GeometryInfo>> pGeometries, List<string> pTransforms)
		{
			foreach (List<GeometryInfo> g in pGeometries)
			{
				AddObjectToU3D(u3d, g, pIsEdges, pComponentInfo, pTransforms);
			}
		}

		/// <summary>
		/// Empty or unregistered layer names count as hidden, so instances on layers never passed
		/// to AddLayer are skipped.
		/// </summary>
		private bool IsLayerVisible(string pLayer)
		{
			bool visible = false;
			if (!String.IsNullOrEmpty(pLayer) && m_oLayers.ContainsKey(pLayer))
			{
				visible = m_oLayers[pLayer].m_bVisible;
			}
			return visible;
		}

		private BBMatrix44 GetComponentInstanceTransform(string pComponentName, ComponentInfo pComponentInfo, List<string> pTransforms)
		{
			BBMatrix44 newMatrix = BBMatrix44.Identity;
			return newMatrix;
		}

		/// <summary>
		/// Filters by component name, then hands the list to the mesh or line-set builder with the
		/// instance transform. The first element's name is read before filtering, so
		/// pListGeometryInfo must not be empty.
		/// </summary>
		protected void AddObjectToU3D(U3DFile u3d, List<GeometryInfo> pListGeometryInfo, bool pisEdges, ComponentInfo pComponentInfo, List<String> pTransforms)
		{
			List<GeometryInfo> adjustedListGeometryInfo = new List<GeometryInfo>();
			foreach (GeometryInfo geometryInfo in pListGeometryInfo) {
				// Unnamed geometry always passes; named geometry passes when no display filter is
				// set or when its name is on it.
				if (String.IsNullOrEmpty(geometryInfo.m_sComponentName) || m_oComponentsToDisplay.Count <= 0 || m_oComponentsToDisplay.Contains(geometryInfo.m_sComponentName))
				{
					adjustedListGeometryInfo.Add(geometryInfo);
				}
			}
			// Currently yields the identity matrix, so mesh vertices are added untransformed and
			// meshes count as not mirrored.
			BBMatrix44 componentTransform = GetComponentInstanceTransform(pListGeometryInfo[0].m_sComponentName, pComponentInfo, pTransforms); 
			if (pisEdges)
			{
				DoInsertPolyLine(u3d, adjustedListGeometryInfo, componentTransform, pComponentInfo);
			}
			else
			{
				DoInsert3DObject(u3d, null, adjustedListGeometryInfo, componentTransform, pComponentInfo);
			}
		}

		/// <summary>
		/// Parses "x,y,z" in invariant culture, so "1.5,0,2" works whatever the machine's decimal
		/// separator.
		/// </summary>
		BBVector3 GetVector(string pStrVector)
		{
			string[] stringArray = pStrVector.Split(',');
			BBVector3 vec = new BBVector3();
			vec.X = Convert.ToDouble(stringArray[0], CultureInfo.InvariantCulture);
			vec.Y = Convert.ToDouble(stringArray[1], CultureInfo.InvariantCulture);
			vec.Z = Convert.ToDouble(stringArray[2], CultureInfo.InvariantCulture);

			return vec;
		}

		/// <summary>
		/// Builds a left-handed look-at matrix from m_sCamera, turns it by pi around the yaw axis,
		/// and inverts the result so that m_oCameraToWorld maps camera space to world space. It
		/// throws if m_sCamera has fewer than three pipe-separated parts.
		/// </summary>
		void UpdateCamera()
		{
			m_oCameraToWorld = BBMatrix44.Identity;

			string[] values = m_sCamera.Split('|');

			BBVector3 position = GetVector(values[0]);

			BBVector3 target = GetVector(values[1]);

			BBVector3 up = GetVector(values[2]);

			// A yaw of pi turns the view half a turn about the vertical axis before inversion.
			BBMatrix44 yawMatrix = BBMatrix44.RotationYawPitchRoll((float)Math.PI, 0, 0);

			m_oCameraToWorld = BBMatrix44.LookAtLH(position, target, up);

			m_oCameraToWorld *= yawMatrix;

			// The look-at matrix maps world to view, so inverting it gives the camera's placement
			// in world space for the view node's parent.
			m_oCameraToWorld.Invert();
		}

		/// <summary>
		/// Adds the "Default" view node, whose parent matrix is a copy of m_oCameraToWorld, as
		/// either a perspective or an orthographic camera.
		/// </summary>
		void AddViewNode(U3DFile pU3DFile)
		{
			string[] values = m_sCamera.Split('|');

			U3DBlockViewNode newViewNode = new U3DBlockViewNode("Default", "camera_inventor");

			// Only the exact text "True" selects perspective; for example "...|True|45|0" gives a
			// 45 field of view, while "False" reads the orthographic height from the sixth part
			// instead.
			if (values[3] == "True")
			{
				newViewNode.Attributes = 0;
				newViewNode.FieldOFView = (float)Convert.ToDouble(values[4], CultureInfo.InvariantCulture);
			}
			else
			{
				newViewNode.Attributes = 3;
				newViewNode.OrthographicHeight = (float)Convert.ToDouble(values[5], CultureInfo.InvariantCulture);
			}

			// The parent matrix is cloned so later changes to m_oCameraToWorld do not move this
			// view.
			U3DParentNode pNode = new U3DParentNode("");
			BBMatrix44 matrix = m_oCameraToWorld.Clone();
			pNode.Matrix = matrix;

			newViewNode.SetParentNode( pNode );

			pU3DFile.ViewNodePalette.Add("Default", newViewNode);
		}

		/// <summary>
		/// Sets the label and progress value, then pumps pending window messages so the progress
		/// form repaints during the long synchronous build.
		/// </summary>
		void UpdateProgressForm(string pText, double pStepTo)
		{
			FormProgress p = m_oCallback as FormProgress;
			p.SetText(pText);
			m_oCallback.StepTo(pStepTo);
			Application.DoEvents();
		}

		/// <summary>
		/// Builds the whole U3D file on the caller's thread in a fixed order: the camera matrix
		/// before the view node that copies it, faces before edges, then the write. The shared
		/// geometry lists are cleared after use, so a second call without new input produces only
		/// the group and view nodes.
		/// </summary>
		public bool DoGenerateU3DFile(string fileName, int postprocessing)
		{
			SelviDex.PushbuttonPub.log.Debug("3DModel.DoGenerateU3DFile", "Filename = " + fileName);

			ProcessingLinkedFiles = false;

			UpdateCamera();
			U3DFile u3d = new U3DFile(UtilitiesFactory.Worker.CreateFileSourceFactory());
			// AddModelTreeGroupNode registers the node under "Geometry" and records that name; the
			// same node object is added to the palette a second time under "Section Boxes".
			U3DBlockGroupNode modelNodeGrp = AddModelTreeGroupNode(u3d, "Geometry");  
			u3d.NodePalette.Add("Section Boxes", modelNodeGrp); 

			AddViewNode(u3d);
			((FormProgress)m_oCallback).Text = BrandManager.ProductNameShort;
			m_oCallback.Begin(0, 100);

			UpdateProgressForm(Resource.StrProcessingGeometry, 20.0);

			// Faces first: this pushes "Geometry" as the model-tree parent, which the edge pass
			// and its group creation then build on.
			DoAddGeometries(u3d, false, m_oComponents);
			m_oFaces.Clear();

			UpdateProgressForm(Resource.StrProcessingEdges, 40.0);

			DoAddGeometries(u3d, true, m_oEdgeComponents);
			m_oEdges.Clear();
			m_oComponents.Clear();
			m_oEdgeComponents.Clear();

			SelviDex.PushbuttonPub.log.Debug("3DModel.DoGenerateU3DFile", "Write to U3D begin");
			UpdateProgressForm(Resource.StrSaveU3DFile, 45.0);
			u3d.WriteToFile(fileName);
			SelviDex.PushbuttonPub.log.Debug("3DModel.DoGenerateU3DFile", "Write to U3D end");
			return true;
		}

		/// <summary>
		/// Strips NUL characters from the name and marks whether geometry added from now on belongs
		/// to a hidden definition; EndComponent resets both.
		/// </summary>
		public void SetComponentInfo(String pComponentName, bool pIsHidden)
		{
			m_sComponentName = pComponentName.Replace("\0", "");
			m_bHiddenComponentDefinition = pIsHidden;
		}

		/// <summary>
		/// Opens a nesting level. A hidden group sets the flag, which stays set until the outermost
		/// EndGroup. A non-empty transform is appended to the history list and pushed onto the
		/// active stack, and the pushed flag keeps EndGroup in step even for groups without a
		/// transform.
		/// </summary>
		public void SetGroupInfo(String pStrTransformation, bool pIsHidden)
		{
			m_GroupLevel++;
			if (pIsHidden)
			{
				m_bHiddenGroup = pIsHidden;
			}
			m_sGroupTransform = pStrTransformation;
			// Pushed for every group, including those with an empty transform, so this stack's
			// depth matches the nesting depth.
			m_oGroupPushedStack.Push(!String.IsNullOrEmpty(pStrTransformation));
			if (!String.IsNullOrEmpty(pStrTransformation))
			{
				m_oGroupTransforms.Add(pStrTransformation);
				m_oGroupTransformStack.Push(pStrTransformation);
			}
		}

		/// <summary>
		/// Closes one nesting level. m_oGroupTransforms keeps its entries because AddFace and
		/// DoAddEdge store indices into it.
		/// </summary>
		public void EndGroup()
		{
			m_GroupLevel--;
			if (m_GroupLevel == 0)
			{
				m_bHiddenGroup = false;
			}
			m_sGroupTransform = String.Empty;
			// Pops only what this group pushed; a group with an empty transform pushed nothing.
			bool pushed = m_oGroupPushedStack.Count > 0 && m_oGroupPushedStack.Pop();
			if (pushed && m_oGroupTransformStack.Count > 0)
			{
				m_oGroupTransformStack.Pop();
			}
		}

		/// <summary>
		/// Maps an empty or null name to the root group "Geometry"; other names are used as they
		/// are.
		/// </summary>
		string Get3DModelTreeGroupName(string pComponentName)
		{
			string stringName = pComponentName;
			if (String.IsNullOrEmpty(stringName))
			{
				stringName = "Geometry";
			}

			return stringName;
		}

		/// <summary>
		/// Strips NUL characters from every name, stores the instance with a snapshot of the
		/// currently open group transforms, and keeps duplicates as separate entries.
		/// </summary>
		public void AddComponentInstanceInfo(string pComponentDefinitionName, string pInstanceDefinitionName, string pStrTransformation, string pMaterial, string pLayer, bool pIsHidden)
		{
			string definitionName = pComponentDefinitionName.Replace("\0", "");
			string instancName = pInstanceDefinitionName.Replace("\0", "");
			string material = pMaterial.Replace("\0", "");
			string layer = pLayer.Replace("\0", "");

			//group transform strings recorded with the component instance
			ComponentInfo instance = new ComponentInfo(instancName, definitionName, pStrTransformation, material, layer, pIsHidden, m_oGroupTransformStack);
			m_oComponentInstances.Add(instance);
		}

		/// <summary>
		/// Overwrites an earlier transform with the same name.
		/// </summary>
		public void AddComponentInstanceTransform(string pInstanceName, BBMatrix44 pTransform)
		{
			m_oComponentInstanceTransforms[pInstanceName] = pTransform;
		}

		/// <summary>
		/// Copies the list before storing it because callers clear or reuse their list afterwards;
		/// an empty list is not stored, which keeps element [0] valid for later readers.
		/// </summary>
		private void AppendComponents(List<GeometryInfo> pListGeometryInfo, ref List<List<GeometryInfo>> pComponents)
		{
			if (pListGeometryInfo.Count > 0)
			{
				GeometryInfo[] geometryInfoArray = pListGeometryInfo.ToArray();
				List<GeometryInfo> adjustedListGeometryInfo = geometryInfoArray.ToList();
				pComponents.Add(adjustedListGeometryInfo);
			}
		}

		/// <summary>
		/// Sorts the buffered faces by SortOrderStr and splits them into runs of equal keys, one
		/// component per run. For keys A, B, A the sort gives A, A, B and two components: [A, A]
		/// and [B]. No faces means nothing is added.
		/// </summary>
		private void DivideComponentByMaterial()
		{
			List<GeometryInfo> sortedFaces = m_oFaces.OrderBy(o => o.SortOrderStr()).ToList();

			List<GeometryInfo> verticesArray = new List<GeometryInfo>();
			for(int i = 0; i < sortedFaces.Count; i++)
			{
				if (i > 0)
				{
					// A key change closes the previous run before the current face starts a new
					// one.
					if (sortedFaces[i].SortOrderStr() != sortedFaces[i - 1].SortOrderStr())
					{
						GeometryInfo[] geometryInfoArray = verticesArray.ToArray();
						var vertices = geometryInfoArray.ToList();
						AppendComponents(vertices, ref m_oComponents);
						verticesArray.Clear();
					}
				}
				verticesArray.Add(sortedFaces[i]);
				// The last face closes the final run, which the key-change check never reaches.
				if (i == (sortedFaces.Count - 1))
				{
					AppendComponents(verticesArray, ref m_oComponents);
				}
			}
		}

		/// <summary>
		/// Strips NUL characters from the names and stores or replaces the layer with its
		/// visibility, material name and parsed color.
		/// </summary>
		public void AddLayer(string pLayerName, bool pVisible, string pMaterialName, string pColor, double pAlpha)
		{
			string layerName = pLayerName.Replace("\0", "");
			string materialName = pMaterialName.Replace("\0", "");
			BBColor4 color = GetColor(pColor, pAlpha);

			m_oLayers[layerName] = new Layer(pVisible, materialName, color);
		}

		/// <summary>
		/// An empty color gives white with the given alpha; otherwise an "r,g,b" string on a 0–255
		/// scale, parsed in the current culture, is scaled to 0–1, so "255,128,0" becomes red 1,
		/// green about 0.502, blue 0.
		/// </summary>
		private BBColor4 GetColor(string pColor, double pAlpha)
		{
			if (string.IsNullOrEmpty(pColor))
			{
				return new BBColor4((float)pAlpha, 1f, 1f, 1f);
			}
			else
			{
				BBColor4 color = new BBColor4();
				string[] c = pColor.Split(',');
				color.Red = (float)(Convert.ToDouble(c[0]) / 255);
				color.Green = (float)(Convert.ToDouble(c[1]) / 255);
				color.Blue = (float)(Convert.ToDouble(c[2]) / 255);
				color.Alpha = (float)pAlpha;
				return color;
			}
		}

		/// <summary>
		/// Stores or replaces a named material. A ".bmp" texture that is missing in the temp folder
		/// is switched to ".png" when that file exists there; Path.Combine returns the texture path
		/// unchanged when it is already rooted.
		/// </summary>
		public void SetMaterial(string pName, string pColor, string pTexturePath, double pAlpha)
		{
			string name = pName.Replace("\0", "");
			string texturePath = pTexturePath.Replace("\0", "");
			string filename;
			// Contains rather than EndsWith is used, so ".bmp" anywhere in the path triggers the
			// check and Replace changes every occurrence.
			if (texturePath.Contains(".bmp"))
			{
				filename = Path.Combine(GetTempFolder(), texturePath);
				if (!File.Exists(filename))
				{
					filename = filename.Replace(".bmp", ".png");
					if (File.Exists(filename))
					{
						texturePath = texturePath.Replace(".bmp", ".png");
					}
				}
			}
			BBColor4 color = GetColor(pColor, pAlpha);
			Material material = new Material(name, texturePath, color);
			m_oMaterials[name] = material;
		}

		/// <summary>
		/// Closes the current component: its name and hidden flag are reset, buffered faces are
		/// split into components before m_oFaces is cleared, and all buffered edges become one edge
		/// list.
		/// </summary>
		public void EndComponent()
		{
			m_sComponentName = String.Empty;
			m_bHiddenComponentDefinition = false;
			DivideComponentByMaterial();
			m_oFaces.Clear();
			AppendComponents(m_oEdges, ref m_oEdgeComponents);
			m_oEdges.Clear();
		}

		/// <summary>
		/// Returns two triangles (six vertices) spanning a rectangle that lies flat on one axis,
		/// shifted by a unit-dependent offset in the negative direction along that axis. Z is
		/// tested first, then X, then Y; a box flat on no axis yields an empty list.
		/// </summary>
		private List<BBVector3> GetImageFace(int pUnits, double pMinX, double pMinY, double pMinZ, double pMaxX, double pMaxY, double pMaxZ)
		{
			double offset = 0.11;
			if (m_oImageOffsets.ContainsKey(pUnits))
			{
				offset = m_oImageOffsets[pUnits];
			}
			// Only the flat axis gets an offset. For example, with units 3 and a quad at z = 5, dz
			// is 0.2794 and every vertex sits at z 4.7206; an unknown unit code uses 0.11.
			double dx = (pMinX == pMaxX) ? offset : 0.0;
			double dy = (pMinY == pMaxY) ? offset : 0.0;
			double dz = (pMinZ == pMaxZ) ? offset : 0.0;

			List<BBVector3> vertices = new List<BBVector3>();

			// The vertex order matches the texture coordinates built in AddImage: (min,min),
			// (max,min), (min,max), then (max,min), (max,max), (min,max).
			if (pMinZ == pMaxZ)
			{
				vertices.Add(new BBVector3(pMinX - dx, pMinY - dy, pMinZ - dz));
				vertices.Add(new BBVector3(pMaxX - dx, pMinY - dy, pMinZ - dz));
				vertices.Add(new BBVector3(pMinX - dx, pMaxY - dy, pMinZ - dz));
				vertices.Add(new BBVector3(pMaxX - dx, pMinY - dy, pMinZ - dz));
				vertices.Add(new BBVector3(pMaxX - dx, pMaxY - dy, pMinZ - dz));
				vertices.Add(new BBVector3(pMinX - dx, pMaxY - dy, pMinZ - dz));
			}
			else if (pMinX == pMaxX)
			{
				vertices.Add(new BBVector3(pMinX - dx, pMinY - dy, pMinZ - dz));
				vertices.Add(new BBVector3(pMinX - dx, pMaxY - dy, pMinZ - dz));
				vertices.Add(new BBVector3(pMinX - dx, pMinY - dy, pMaxZ - dz));
				vertices.Add(new BBVector3(pMinX - dx, pMaxY - dy, pMinZ - dz));
				vertices.Add(new BBVector3(pMinX - dx, pMaxY - dy, pMaxZ - dz));
				vertices.Add(new BBVector3(pMinX - dx, pMinY - dy, pMaxZ - dz));
			}
			else if (pMinY == pMaxY)
			{
				vertices.Add(new BBVector3(pMinX - dx, pMinY - dy, pMinZ - dz));
				vertices.Add(new BBVector3(pMaxX - dx, pMinY - dy, pMinZ - dz));
				vertices.Add(new BBVector3(pMinX - dx, pMinY - dy, pMaxZ - dz));
				vertices.Add(new BBVector3(pMaxX - dx, pMinY - dy, pMinZ - dz));
				vertices.Add(new BBVector3(pMaxX - dx, pMinY - dy, pMaxZ - dz));
				vertices.Add(new BBVector3(pMinX - dx, pMinY - dy, pMaxZ - dz));
			}
			return vertices;
		}


		public void AddImage(string pImagePath, int pUnits, double pMinX, double pMinY, double pMinZ, double pMaxX, double pMaxY, double pMaxZ)
		{
			string path = pImagePath.Replace("\0", "");
			string filename = Path.GetFileName(path);
			path = Path.Combine(GetTempFolder(), filename);
			List<BBVector3> vertices = GetImageFace(pUnits, pMinX, pMinY, pMinZ, pMaxX, pMaxY, pMaxZ);

			// Two triangles whose corners map to the image corners in the same order as
			// GetImageFace's vertices.
			List<BBVector2> textureCoords = new List<BBVector2>();
			textureCoords.Add(new BBVector2(0, 0));
			textureCoords.Add(new BBVector2(1, 0));
			textureCoords.Add(new BBVector2(0, 1));

			textureCoords.Add(new BBVector2(1, 0));
			textureCoords.Add(new BBVector2(1, 1));
			textureCoords.Add(new BBVector2(0, 1));

			string materialName = "Image:" + filename;
			SetMaterial(materialName, String.Empty, path, 1.0);
			Stack<string> dummyStack = new Stack<string>();
			GeometryInfo geo = new GeometryInfo(vertices, textureCoords, materialName, m_sComponentName, "Layer0", -1, 0, false, dummyStack);

			m_oFaces.Add(geo);
		}

		/// <summary>
		/// Turns the corners and texture coordinates collected so far into a front face and a back
		/// face with reversed winding, then clears the buffers for the next face. AddVertex and
		/// AddTextureCoordinates calls must therefore come before their EndFace.
		/// </summary>
		public void EndFace(string pFrontMaterialName, string pBackMaterialName, string pLayerName, Int32 pID, bool pIsHidden)
		{
			string layerName = pLayerName.Replace("\0", "");
			// Despite its name, this flag is the face's hidden state, combining the face's own
			// flag with the hidden group and hidden component flags.
			bool addFace = pIsHidden || m_bHiddenGroup || m_bHiddenComponentDefinition;
			AddFace(pFrontMaterialName, false, layerName, pID, addFace);
			if (!String.IsNullOrEmpty(pBackMaterialName))
			{
				AddFace(pBackMaterialName, true, layerName, pID, addFace);
			}
			else
			{
				// A back face is added even without a back material, with an empty material name.
				AddFace(string.Empty, true, layerName, pID, addFace);
			}
			m_oFace.Clear();
			m_oTextureCoordinate.Clear();
			m_oBackTextureCoordinate.Clear();
		}

		/// <summary>
		/// Builds a GeometryInfo from the buffered corners, either as collected or reversed
		/// together with the back texture coordinates, and tags it with the current component name,
		/// the layer and a snapshot of the group stack.
		/// </summary>
		private void AddFace(string pMaterialName, bool pReverseWind, string pLayerName, Int32 id, bool pIsHidden)
		{
			string layerName = pLayerName.Replace("\0", "");
			List<BBVector3> vertices = new List<BBVector3>();
			List<BBVector2> textureCoords = new List<BBVector2>();
			if (pReverseWind)
			{
				// Reversing the order flips the winding, so the back face points the other way.
				for (int i = m_oFace.Count - 1; i >= 0; i--)
				{
					vertices.Add(m_oFace[i]);
				}
				for (int i = m_oBackTextureCoordinate.Count - 1; i >= 0; i--)
				{
					textureCoords.Add(m_oBackTextureCoordinate[i]);
				}
			}
			else
			{
				
				foreach (BBVector3 vertex in m_oFace)
				{
					vertices.Add(vertex);
				}
				foreach (BBVector2 vertex in m_oTextureCoordinate)
				{
					textureCoords.Add(vertex);
				}
			}
			// -1 means no group transform; inside a group with a transform, the face points at the
			// newest entry in m_oGroupTransforms.
			Int32 groupTransformIndex = -1;
			if (!String.IsNullOrEmpty(m_sGroupTransform))
			{
				groupTransformIndex = m_oGroupTransforms.Count - 1;
			}
			GeometryInfo geo = new GeometryInfo(vertices, textureCoords, pMaterialName, m_sComponentName, layerName, groupTransformIndex, id, pIsHidden, m_oGroupTransformStack);

			m_oFaces.Add(geo);
		}
	
		/// <summary>
		/// Adds a face in indexed form with its own color, texture and scalar; DoInsert3DObject
		/// reads these vertex indices as 1-based.
		/// </summary>
		public void DoAddFace(BBColor4 pColor, string pComponentName, string pTextureFileName, double[] pVertexCoords, int[] pVertexIndices, double[] pTextureCoords, double pTextureScalar)
		{
			var geometryInfo = new GeometryInfo(pColor, pComponentName, pTextureFileName, pVertexCoords, pVertexIndices, pTextureCoords, pTextureScalar);
			m_oFaces.Add(geometryInfo);
		}

		/// <summary>
		/// Appends a corner to the face being built; EndFace uses and clears it.
		/// </summary>
		public void AddVertex(double Number1, double Number2, double Number3)
		{
			var vertex = new BBVector3(Number1, Number2, Number3);
			m_oFace.Add(vertex);
		}

		/// <summary>
		/// Front and back coordinates are kept apart because AddFace reads the back list in reverse
		/// order for the back face.
		/// </summary>
		public void AddTextureCoordinates(double u, double v, bool pIsBackTexture)
		{
			var vertex = new BBVector2(u, v);
			if (pIsBackTexture)
			{
				m_oBackTextureCoordinate.Add(vertex);
			}
			else
			{
				m_oTextureCoordinate.Add(vertex);
			}
		}

		/// <summary>
		/// Wraps the given positions in an unnamed, untextured GeometryInfo and adds it directly as
		/// a component of its own, bypassing the sort in DivideComponentByMaterial.
		/// </summary>
		void AddDummyComponent(List<BBVector3> pVertices)
		{
			List<BBVector2> textureCoords = new List<BBVector2>();
			Stack<string> dummyStack = new Stack<string>();
			List<BBVector3> addComponent = new List<BBVector3>(pVertices);
			GeometryInfo geo = new GeometryInfo(addComponent, textureCoords, String.Empty, String.Empty, String.Empty, -1, -1, false, dummyStack);
			List<GeometryInfo> components = new List<GeometryInfo>();
			components.Add(geo);
			m_oComponents.Add(components);
		}

		/// <summary>
		/// Reads m_oVertexCoords as x,y,z triplets, so [0,0,0, 1,2,3] gives two vertices; a length
		/// not divisible by three throws on the last partial triplet.
		/// </summary>
		void AddDummyComponents()
		{
			List<BBVector3> vertices = new List<BBVector3>();
			for (int i = 0; i < m_oVertexCoords.Length; i += 3)
			{
				BBVector3 v = new BBVector3(m_oVertexCoords[i + 0], m_oVertexCoords[i + 1], m_oVertexCoords[i + 2]);
				vertices.Add(v);
			}
			AddDummyComponent(vertices);
		}

		/// <summary>
		/// Flushes pending faces into a component, starts PDF generation with the stored file name
		/// only when there is at least one component, and then resets the per-model state.
		/// </summary>
		public void GeneratePDF(_3DConversion.ConversionType pConversionType)
		{
			SelviDex.PushbuttonPub.log.Debug("3DModel.GeneratePDF", "Begin");
			// Faces added after the last EndComponent would otherwise be dropped by the reset
			// below.
			if (m_oFaces.Count > 0)
			{
				EndComponent();
			}
			if (m_oComponents.Count > 0)
			{
				ThreeD2PDFCommand.GeneratePDFFile(m_sFilename, pConversionType);
			}
			// All per-model state is reset so the next model starts empty.
			// m_oComponentInstanceTransforms is not cleared.
			m_oFaces.Clear();
			m_oEdges.Clear();
			m_oComponents.Clear();
			m_oEdgeComponents.Clear();
			m_oComponentInstances.Clear();
			m_oLayers.Clear();
			m_oGroupTransforms.Clear();
			m_oGroupsIn3DModelTree.Clear();
			m_sModelTreeParentGroupNodeNames.Clear();
			m_oU3DParentNodes.Clear();
			m_oGroupTransformStack.Clear();
			m_oGroupPushedStack.Clear();
			m_oMaterials.Clear();
			m_oBlockClodMeshNames.Clear();
			m_oModelNodeNames.Clear();
			m_oMatterialDescription.Clear();
		}

		/// <summary>
		/// Returns "polylines|writeXML" from the registry, defaulting to "1|0" when the key is
		/// missing or a value is empty or not a string.
		/// </summary>
		public string GetFlags()
		{
			string polyLine = "1";
			string writeXMLPoints = "0";

			// OpenSubKey opens read-only and returns null when the key does not exist, which the
			// check below handles.
			RegistryKey skp2pdf = Registry.CurrentUser.OpenSubKey(REG_KEY_PBPDF_INVENTOR);
			if (skp2pdf != null)
			{
				string value = skp2pdf.GetValue("3DExportPolyLines") as string;
				if (!String.IsNullOrEmpty(value))
				{
					polyLine = value;
				}
				value = skp2pdf.GetValue("WriteXML") as string;
				if (!String.IsNullOrEmpty(value))
				{
					writeXMLPoints = value;
				}
				skp2pdf.Close();
			}
			// For example registry values "0" and "1" give "0|1".
			string results = polyLine + "|" + writeXMLPoints;
			return results;
		}

		/// <summary>
		/// Stores the output file name and color-by-layer flag, registers this instance with
		/// _3DConversion, and seeds registry defaults.
		/// </summary>
		public void SetOptions(string pFilename, bool pColorByLayer)
		{
			SelviDex.PushbuttonPub.log.Debug("3DModel.SetOptions", "Filename = " + pFilename);
			m_sFilename = pFilename;
			m_bColorByLayer = pColorByLayer;
			_3DConversion.Set3DModel(this);
			UpdateRegistryKeys();
		}

		/// <summary>
		/// Writes the default only when the value is missing, empty or not a string, so settings
		/// already there are kept.
		/// </summary>
		private void UpdateRegistryKey(RegistryKey pRegKey, string pName, string pValue)
		{
			string value = pRegKey.GetValue(pName) as string;
			if (String.IsNullOrEmpty(value))
			{
				pRegKey.SetValue(pName, pValue);
			}
		}

		/// <summary>
		/// Seeds the current user's defaults. When a background value is already present it returns
		/// at once and the lighting value is left as it is. The second subkey is created if absent
		/// and closed again without values.
		/// </summary>
		private void UpdateRegistryKeys()
		{
			//Main dialog entries
			RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_KEY_PBPDF_INVENTOR);
			if (key == null)
			{
				return;
			}

			// An existing background value counts as already configured.
			string value = key.GetValue(_3DBACKGROUND) as string;
			if (String.IsNullOrEmpty(value))
			{
				key.SetValue(_3DBACKGROUND, _3DBACKGROUND_DEFAULT);
			}
			else
			{
				key.Close();
				return;
			}
			// Reached only when the background was just seeded, so lighting is filled only on that
			// pass.
			UpdateRegistryKey(key, _3DLIGHTING, _3DLIGHTING_DEFAULT);
			key.Close();

			// CreateSubKey opens the key or creates it when missing, so the key exists afterwards.
			key = Registry.CurrentUser.CreateSubKey(BREWERY_REG_KEY_INVENTOR);
			if (key == null)
			{
				return;
			}
			
			key.Close();
		}

		/// <summary>
		/// Adds a two-point edge for the current component with its layer and combined hidden flag;
		/// EndComponent later joins it with the component's other edges into one line set.
		/// </summary>
		public void DoAddEdge(double startX, double startY, double startZ, double endX, double endY, double endZ, string pLayerName, bool pIsHidden)
		{
			string layerName = pLayerName.Replace("\0", "");
			bool addEdge = pIsHidden || m_bHiddenGroup || m_bHiddenComponentDefinition;
			BBVector3 startPoint = new BBVector3(startX, startY, startZ);
			BBVector3 endPoint = new BBVector3(endX, endY, endZ);

			List<BBVector3> verts = new List<BBVector3>();
			verts.Add(startPoint);
			verts.Add(endPoint);

			// Same group-transform tagging as AddFace: -1 outside a transformed group, else the
			// newest transform's index.
			Int32 groupTransformIndex = -1;
			if (!String.IsNullOrEmpty(m_sGroupTransform))
			{
				groupTransformIndex = m_oGroupTransforms.Count - 1;
			}
			GeometryInfo geo = new GeometryInfo(verts, null, String.Empty, m_sComponentName, layerName, groupTransformIndex, -1, addEdge, m_oGroupTransformStack);

			m_oEdges.Add(geo);
		}


		/// <summary>
		/// Returns the executing assembly's version as text, or "No Version" if reading it throws.
		/// </summary>
		public string Version()
		{
			string result = "No Version";

			try
			{
				Assembly assembly = Assembly.GetExecutingAssembly();
				result = assembly.GetName().Version.ToString();
			}
			catch (Exception)
			{
			}
			return result;
		}

		public string GetTempFolder()
		{
			// Uses the Mirilix temp folder under local app data when it exists, otherwise local
			// app data itself, and always ensures a Skp2Pdf subfolder there.
			string folder = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\";
			string bbFolder = folder + TEMP_FOLDER;
			if (Directory.Exists(bbFolder))
			{
				folder = bbFolder;
			}
			// The returned path has no trailing separator, and the subfolder is created when it is
			// missing.
			folder = folder + "\\Skp2Pdf";
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
			return folder;
		}
	}
}
