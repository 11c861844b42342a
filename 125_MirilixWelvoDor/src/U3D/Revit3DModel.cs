/*
 * Exports the geometry of the active Revit 3D view, and optionally of loaded linked models, into a
 * U3D scene. It can then turn that file into a document with a 3D annotation or put its path on
 * the clipboard. The progress form invokes GenerateU3DFile, which builds a camera, registers
 * categories and walks each element's geometry through the Add3DObject overloads into
 * Revit3DObject trees. Insert3DObject then writes those trees as node, line-set and mesh blocks.
 * Instance fields carry state across these calls: a name-suffix table, a colour-to-shader table,
 * type nodes, the current instance matrix and, for links, the link transform, document and
 * material cache. Category group nodes are added before any object node names them as a parent.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.BooleanOps;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using Mirilix.Plugin.Localization;
using SelviDex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;
using View = Autodesk.Revit.DB.View;

namespace Mirilix.WelvoDor.U3D
{
	/// <summary>
	/// Reset runs only from the constructor, so counters and name tables accumulate across every
	/// GenerateU3DFile call made on the same instance.
	/// </summary>
	public class Revit3DModel
	{
		/// <summary>
		/// Handler shape for the export entry point. A postprocessing value of 1 converts to a
		/// document with a 3D annotation, 2 puts the file path on the clipboard, and any other
		/// value leaves only the U3D file.
		/// </summary>
		internal delegate bool GenerateU3DDelegate(string outputFileName, int postprocessing);

		/// <summary>
		/// Localized name used for elements whose Category is null, and as the fallback parent for
		/// objects whose category is not in the category set.
		/// </summary>
		public static string GenericCategory;

		/// <summary>
		/// A single space stands in for an empty type name in AddTypeNode, so the names table and
		/// the node both get a non-empty key.
		/// </summary>
		public static string EMPTY_NAME;

		protected Revit3DCategorySet m_oCategorySet;

		protected UIApplication m_oRevitApp;

		private ThreeDSettings m_oTDSettings;

		/// <summary>
		/// Counts model resources added to the file; it numbers material names and appears in the
		/// per-element progress text.
		/// </summary>
		protected int m_iObjCount = 0;

		/// <summary>
		/// Copied from settings in the constructor; false skips all section-box clipping in
		/// Insert3DObject.
		/// </summary>
		protected bool m_bUseSectionBox = true;

		/// <summary>
		/// When false, Generate3DObjects ignores top-level PolyLine geometry.
		/// </summary>
		protected bool m_bExportPolyLines = true;

		/// <summary>
		/// When false, GenerateMetadata returns an empty string, so no node gets metadata.
		/// </summary>
		protected bool m_bExportProperties = true;

		/// <summary>
		/// Chooses how Add3DObject handles solids. SplitObjectOnMaterial groups faces by material
		/// colour, and MergeObjectMeshes puts every face into one object; any other value adds
		/// nothing for solids.
		/// </summary>
		protected ObjectCreationStrategy m_eCreationStrategy = ObjectCreationStrategy.SplitObjectOnMaterial;

		/// <summary>
		/// Progress form set by GenerateU3DFileStub. It also carries the result code: 2 after a
		/// cancel, 1 after a CreateU3DException with Result -1, and -1 after a failure in
		/// GeneratePDFFromU3D.
		/// </summary>
		private FormProgress m_oCallback;

		/// <summary>
		/// Maps each base name to the last suffix handed out for it. GetUniqueName, AddTypeNode,
		/// the category groups and the view name "Default" all share it, so repeats of one base
		/// name get numbered suffixes across all these kinds of node.
		/// </summary>
		protected Dictionary<string, int> m_oNamesList = new Dictionary<string, int>();

		/// <summary>
		/// Maps a key built from the 0–1 colour values and opacity to a shader index, so objects
		/// with equal colour and opacity share one material and one shader.
		/// </summary>
		protected Dictionary<string, int> m_oMatterialDescription = new Dictionary<string, int>();

		/// <summary>
		/// Matrix of the top-level geometry instance being processed. Generate3DObjects resets it
		/// to identity for each geometry object, and Insert3DObject uses it when an object carries
		/// no transform of its own.
		/// </summary>
		private BBMatrix44 m_oTransformMatrix = BBMatrix44.Identity;

		/// <summary>
		/// The key "Name - Category" maps to the unique node name and the type model node, so
		/// elements of one type in one category hang under one shared node.
		/// </summary>
		protected Dictionary<string, KeyValuePair<string, U3DBlockModelNode>> m_oTypeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();

		/// <summary>
		/// Inverse of the look-at camera built in GenerateU3DFile; a clone becomes the transform of
		/// the "Default" view node.
		/// </summary>
		protected BBMatrix44 m_oCameraToWorld = BBMatrix44.Identity;

		/// <summary>
		/// Set only when the active view is a 3D view. Insert3DObject reads its section box, and
		/// Generate3DObjects passes it as the geometry view for host elements.
		/// </summary>
		protected View3D m_oActiveView;

		/// <summary>
		/// The linked document being exported, or null for the host; when it is null,
		/// GetAllMaterials reads the active document.
		/// </summary>
		protected Document m_oCurrentDocument;

		/// <summary>
		/// Transform of the link instance being exported. It stays identity until the link pass
		/// sets it, so multiplying by it changes nothing for host elements.
		/// </summary>
		protected Transform m_oCurrentTransform = Transform.Identity;

		/// <summary>
		/// Material cache keyed by numeric element id. GetAllMaterials fills it lazily, and it is
		/// set to null before each linked document so it is rebuilt from that document.
		/// </summary>
		private Hashtable m_oMaterialMap;

		public Revit3DCategorySet CategorySet => m_oCategorySet;

		public ObjectCreationStrategy CreationStrategy
		{
			get
			{
				return m_eCreationStrategy;
			}
			set
			{
				m_eCreationStrategy = value;
			}
		}

		/// <summary>
		/// The constructor subscribes GenerateU3DFile to this event, and GenerateU3DFileStub raises
		/// it through the progress form.
		/// </summary>
		internal event GenerateU3DDelegate GenerateU3DEvent;

		/// <summary>
		/// Runs once for the type; the generic category name is read from the localized strings at
		/// that moment.
		/// </summary>
		static Revit3DModel()
		{
			GenericCategory = CoreLoc.Translated.StrGenericCategory;
			EMPTY_NAME = " ";
		}

		/// <summary>
		/// Reset runs first so the counters and tables exist. Settings are loaded once here: the
		/// three flags are copies, while UseRevitID, RemoveCharacters and ExportLinkedModels are
		/// read from the loaded object at the time they are used.
		/// </summary>
		public Revit3DModel(UIApplication uiRevitApp)
		{
			Reset();
			m_oRevitApp = uiRevitApp;
			GenerateU3DEvent += GenerateU3DFile;
			m_oTDSettings = new ThreeDSettings();
			m_oTDSettings.Load();
			m_bUseSectionBox = m_oTDSettings.UseSectionBox;
			m_bExportPolyLines = m_oTDSettings.ExportPolyLines;
			m_bExportProperties = m_oTDSettings.ExportProperties;
			// The static EscapeCharacters flag is set here for every instance.
			if (m_oTDSettings == null || !m_oTDSettings.RemoveCharacters)
			{
				Revit3DObject.EscapeCharacters = false;
			}
			else
			{
				Revit3DObject.EscapeCharacters = true;
			}
		}

		/// <summary>
		/// Builds a node name that is unique within this export. The name is filtered by
		/// EscapeXMLEntities, may get the ID label plus the element id, and repeats get " - n".
		/// With UseRevitID off, the first "Door" returns "Door" and stores 0, the next returns
		/// "Door - 1", then "Door - 2". With UseRevitID on the stored start is 1, so the second
		/// copy ends in " - 2". A null element never gets the ID.
		/// </summary>
		public string GetUniqueName(string name, Element element)
		{
			name = EscapeXMLEntities(name);
			if (element != null && m_oTDSettings != null && m_oTDSettings.UseRevitID)
			{
				name = name + CoreLoc.Translated.StrID + Revit3DCategorySet.GetElementId(element.Id);
			}
			// Only the base name is stored; the suffixed result is returned without being
			// recorded.
			if (m_oNamesList.ContainsKey(name))
			{
				m_oNamesList[name]++;
				return name + " - " + m_oNamesList[name];
			}
			int startIndex = 1;
			if (m_oTDSettings != null && !m_oTDSettings.UseRevitID)
			{
				startIndex = 0;
			}
			m_oNamesList.Add(name, startIndex);
			return name;
		}

		/// <summary>
		/// Creates a material for obj's colour and opacity and reuses an existing shader when the
		/// same colour and opacity key was already seen. It then points the node's shading modifier
		/// at "shader_N". Callers add 1 to the returned index to get OriginalShadingID. An object
		/// without a colour gets a mid-grey material.
		/// </summary>
		protected int AttachShaderModifier(U3DFile u3d, U3DBlockModelNode newModelNode, Revit3DObject obj, out BBColor4 diffuseColor)
		{
			U3DBlockMaterialResource materialResource = U3DBlockMaterialResource.GetDefault(null);
			materialResource.SetName("material_" + m_iObjCount.ToString());
			if (obj.ObjectColor != null)
			{
				// Revit colour bytes become 0–1 floats, so Red 204 gives 0.8. Transparency is a
				// 0–100 percentage, so a value of 25 becomes opacity 0.75.
				float r = (float)(int)obj.ObjectColor.Red / 255f;
				float g = (float)(int)obj.ObjectColor.Green / 255f;
				float b = (float)(int)obj.ObjectColor.Blue / 255f;
				materialResource.DiffuseColor = new BBColor4(r, g, b);
				materialResource.Opacity = 1f - obj.Transparency / 100f;
			}
			else
			{
				// Only the colour is set here; the opacity stays at the default resource's value.
				materialResource.DiffuseColor = new BBColor4(0.5f, 0.5f, 0.5f);
			}
			diffuseColor = materialResource.DiffuseColor;
			int shaderIndex = 0;
			// The key joins the float components, for example "0.8-0.5-0.2-0.75".
			string key = materialResource.DiffuseColor.Red + "-" + materialResource.DiffuseColor.Green + "-" + materialResource.DiffuseColor.Blue + "-" + materialResource.Opacity;
			// For a new key, the material and its lit shader are added together and the index is
			// recorded. A material built for a key already seen is discarded.
			if (!m_oMatterialDescription.ContainsKey(key))
			{
				shaderIndex = u3d.MaterialResourcePalette.Count - 1;
				m_oMatterialDescription.Add(key, shaderIndex);
				u3d.MaterialResourcePalette.Add(materialResource.Name, materialResource);
				U3DBlockLitTextureShader litTextureShader = U3DBlockLitTextureShader.GetDefault(null);
				litTextureShader.SetName("shader_" + shaderIndex.ToString());
				litTextureShader.SetMaterialName(materialResource.Name);
				u3d.LitTextureShaderResourcePalette.Add(litTextureShader.Name, litTextureShader);
			}
			else
			{
				shaderIndex = m_oMatterialDescription[key];
			}
			newModelNode.SetShadingModifier("shader_" + shaderIndex.ToString(), ShaderAttribFlags.LightingEnable);
			return shaderIndex;
		}

		/// <summary>
		/// Returns the type node for obj's "Name - Category" key, or null when the table is missing
		/// or has no entry; callers then call AddTypeNode.
		/// </summary>
		protected KeyValuePair<string, U3DBlockModelNode>? GetTypeNode(Revit3DObject revitObject)
		{
			if (m_oTypeNodes == null)
			{
				return null;
			}
			string key = revitObject.Name + " - " + revitObject.Category;
			if (!m_oTypeNodes.ContainsKey(key))
			{
				return null;
			}
			return m_oTypeNodes[key];
		}

		/// <summary>
		/// Must follow a failed GetTypeNode, since Dictionary.Add throws for a key already present.
		/// The node name is made unique with the shared m_oNamesList counters, but without the
		/// filtering or Revit ID that GetUniqueName adds. For example, a second category with type
		/// "Basic" gives "Basic - 1" when UseRevitID is off. The caller adds the node to the file
		/// and sets its parent.
		/// </summary>
		protected KeyValuePair<string, U3DBlockModelNode>? AddTypeNode(Revit3DObject revitObject)
		{
			if (m_oTypeNodes == null)
			{
				m_oTypeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
			}
			string key = revitObject.Name + " - " + revitObject.Category;
			string uniqueName = string.Empty;
			string typeName = revitObject.Name;
			if (string.IsNullOrEmpty(typeName))
			{
				typeName = EMPTY_NAME;
			}
			if (m_oNamesList.ContainsKey(typeName))
			{
				m_oNamesList[typeName]++;
				uniqueName = typeName + " - " + m_oNamesList[typeName];
			}
			else
			{
				int startIndex = 1;
				if (m_oTDSettings != null && !m_oTDSettings.UseRevitID)
				{
					startIndex = 0;
				}
				m_oNamesList.Add(typeName, startIndex);
				uniqueName = typeName;
			}
			U3DBlockModelNode typeModelNode = new U3DBlockModelNode(uniqueName, uniqueName);
			KeyValuePair<string, U3DBlockModelNode> typeNode = new KeyValuePair<string, U3DBlockModelNode>(uniqueName, typeModelNode);
			m_oTypeNodes.Add(key, typeNode);
			return typeNode;
		}

		/// <summary>
		/// Writes one Revit3DObject into the file. An object with children becomes a group under
		/// its type node and recurses with the group name as parent. Otherwise its polylines become
		/// a line set and its meshes one merged mesh resource, each with its own model node. A null
		/// or empty parent marks a top-level object, which is placed under a type node and given
		/// metadata.
		/// </summary>
		protected void Insert3DObject(U3DFile u3d, Revit3DObject obj, string parent)
		{
			if (parent != null)
			{
				parent = EscapeXMLEntities(parent);
			}
			// Nested objects use the parent's name as their category, so they hang under the
			// parent group. Top-level objects use their own category when the set has it, and the
			// generic one otherwise.
			string category = parent;
			if (string.IsNullOrEmpty(parent))
			{
				category = GenericCategory;
				if (CategorySet.CategoryExists(obj.Category))
				{
					category = obj.Category;
				}
			}
			// Metadata goes only on top-level nodes. The bool selects type parameters for type
			// nodes and instance parameters for object nodes.
			Action<Revit3DObject, U3DBlock, bool> addMetaData = delegate(Revit3DObject pObj, U3DBlock pBlock, bool pType)
			{
				string metaData = string.Empty;
				if (string.IsNullOrEmpty(parent))
				{
					metaData = GenerateMetadata(obj.RevitElement, pType);
				}
				if (!string.IsNullOrEmpty(metaData))
				{
					U3DMetaData u3DMetaData = new U3DMetaData(metaData);
					pBlock.AddMetaData(u3DMetaData);
				}
			};

			// An object's own matrix wins; an identity matrix falls back to the matrix of the
			// current geometry instance.
			BBMatrix44 transformMatrix = obj.TransformMatrix;
			if (transformMatrix.IsIdentity())
			{
				transformMatrix = m_oTransformMatrix;
			}
			// The resulting chain is category group → type model node → this group → one node per
			// child. Each child is inserted with this group's unique name as parent.
			if (obj.Children.Count != 0)
			{
				string typeName;
				KeyValuePair<string, U3DBlockModelNode>? typeNode = GetTypeNode(obj);
				if (!typeNode.HasValue)
				{
					typeNode = AddTypeNode(obj);
					U3DBlockModelNode typeModelNode = typeNode.Value.Value;
					typeName = typeNode.Value.Key;
					addMetaData(obj, typeModelNode, true);
					U3DParentNode categoryParentNode = new U3DParentNode(category);
					typeModelNode.SetParentNode(categoryParentNode);
					u3d.NodePalette.Add(typeName, typeModelNode);
				}
				else
				{
					typeName = typeNode.Value.Key;
				}
				string uniqueName = GetUniqueName(obj.Name, obj.RevitElement);
				U3DBlockGroupNode groupNode = new U3DBlockGroupNode(uniqueName, category);
				addMetaData(obj, groupNode, false);
				// Clears any parents the constructor set, so the group sits only under its type
				// node.
				if (groupNode.ParentNodes != null)
				{
					groupNode.ParentNodes = null;
				}
				U3DParentNode typeParentNode = new U3DParentNode(typeName);
				groupNode.SetParentNode(typeParentNode);
				u3d.NodePalette.Add(uniqueName, groupNode);
				for (int i = 0; i < obj.Children.Count; i++)
				{
					Insert3DObject(u3d, obj.Children[i], uniqueName);
				}
				return;
			}
			// Turns the polylines into separate two-point segments: after the second point, each
			// point is preceded by a copy of the previous one. Coordinates A, B, C give [A, B, B,
			// C], which is the two segments AB and BC.
			if (obj.PolyLines != null && obj.PolyLines.Count > 0)
			{
				List<BBVector3> points = new List<BBVector3>();
				foreach (PolyLine polyLine in obj.PolyLines)
				{
					foreach (XYZ coordinate in polyLine.GetCoordinates())
					{
						BBVector3 point = new BBVector3((float)coordinate.X, (float)coordinate.Y, (float)coordinate.Z);
						if (points.Count > 1)
						{
							points.Add(points[points.Count - 1]);
						}
						points.Add(point);
					}
				}
				// An odd count arises only when there is a single point in total; repeating that
				// point keeps the positions in pairs.
				if (points.Count % 2 == 1)
				{
					points.Add(points[points.Count - 1]);
				}
				string nodeName = obj.Name;
				// Children of a group are named after the parent plus the localized element label,
				// so siblings differ only by the suffix GetUniqueName adds.
				if (obj.Parent != null)
				{
					nodeName = parent + CoreLoc.Translated.StrElement;
				}
				U3DBlockModelNode lineModelNode;
				U3DParentNode lineParentNode;
				// Nested lines parent to the group named in category; top-level lines parent to
				// their type node, which is created on first use.
				if (parent != null)
				{
					// An empty name is replaced by "-" before being made unique.
					if (string.IsNullOrEmpty(nodeName))
					{
						nodeName = GetUniqueName("-", obj.RevitElement);
					}
					else
					{
						nodeName = GetUniqueName(nodeName, obj.RevitElement);
					}
					lineModelNode = new U3DBlockModelNode(nodeName, nodeName);
					lineParentNode = new U3DParentNode(category, transformMatrix);
				}
				else
				{
					string typeName = string.Empty;
					KeyValuePair<string, U3DBlockModelNode>? typeNode = GetTypeNode(obj);
					if (!typeNode.HasValue)
					{
						typeNode = AddTypeNode(obj);
						U3DBlockModelNode typeModelNode = typeNode.Value.Value;
						typeName = typeNode.Value.Key;
						addMetaData(obj, typeModelNode, true);
						U3DParentNode categoryParentNode = new U3DParentNode(category);
						typeModelNode.SetParentNode(categoryParentNode);
						u3d.NodePalette.Add(typeName, typeModelNode);
					}
					else
					{
						typeName = typeNode.Value.Key;
					}
					if (string.IsNullOrEmpty(nodeName))
					{
						nodeName = GetUniqueName("-", obj.RevitElement);
					}
					else
					{
						nodeName = GetUniqueName(nodeName, obj.RevitElement);
					}
					lineModelNode = new U3DBlockModelNode(nodeName, nodeName);
					lineParentNode = new U3DParentNode(typeName, transformMatrix);
				}
				addMetaData(obj, lineModelNode, false);
				lineModelNode.SetParentNode(lineParentNode);
				u3d.NodePalette.Add(nodeName, lineModelNode);
				BBVector3[] linePoints = points.ToArray();
				// Clipping needs the setting on, an enabled box and some points. Even then it runs
				// only when the box transform is not identity or a link is being exported;
				// MeshUtility.IntersectLines may shrink or empty the array.
				BoundingBoxXYZ lineSectionBox = m_oActiveView.GetSectionBox();
				if (m_bUseSectionBox && lineSectionBox != null && lineSectionBox.Enabled && linePoints != null && linePoints.Length != 0)
				{
					if (!lineSectionBox.Transform.IsIdentity || ProcessingLinkedFiles)
					{
						MeshUtility.IntersectLines(GetBoundingPlanes(lineSectionBox), ref linePoints);
					}
				}
				// If every point was clipped away, no line set is added and the object count stays
				// the same.
				if (linePoints.Length != 0)
				{
					U3DBlockLineSet lineSet = (U3DBlockLineSet)U3DBlockLineSet.GetDefault(null);
					int count = linePoints.Length;
					BBVector3[] positions = new BBVector3[count];
					for (int i = 0; i < count; i++)
					{
						positions[i] = new BBVector3(linePoints[i].X, linePoints[i].Y, linePoints[i].Z);
					}
					lineSet.Positions = positions;
					lineSet.PositionCount = (uint)linePoints.Length;
					// Positions come in pairs, so 6 positions give 3 lines.
					lineSet.LineSetDescription.LineCount = lineSet.PositionCount / 2u;
					lineSet.LineSetDescription.PositionCount = lineSet.PositionCount;
					U3DBlockLineSetContinuation continuation = new U3DBlockLineSetContinuation(lineSet, nodeName, positions);
					lineSet.SetContinuation(continuation);
					lineSet.SetName(nodeName);
					// Uses the same shader lookup as meshes; the resulting colour is repeated for
					// every position.
					int shaderIndex = AttachShaderModifier(u3d, lineModelNode, obj, out BBColor4 diffuseColor);
					lineSet.DiffuseColors = new BBColor4[lineSet.PositionCount];
					lineSet.DiffuseColorsList = new List<BBColor4>();
					for (int k = 0; k < lineSet.PositionCount; k++)
					{
						lineSet.DiffuseColors[k] = diffuseColor;
						lineSet.DiffuseColorsList.Add(diffuseColor);
					}
					lineSet.LineSetDescription.DiffuseColorCount = lineSet.PositionCount;
					lineSet.DiffuseCount = lineSet.PositionCount;
					// Each line endpoint reads the colour at its own position index, which works
					// because the colour array runs parallel to the positions.
					foreach (var lineInfo in lineSet.LineInfo)
					{
						lineInfo.HasDiffuseColors[0] = true;
						lineInfo.HasDiffuseColors[1] = true;
						lineInfo.DiffuseColorIndices[0] = lineInfo.FirstPositionIndex;
						lineInfo.DiffuseColorIndices[1] = lineInfo.SecondPositionIndex;
					}
					U3DShadingDescription shadingDescription = new U3DShadingDescription();
					shadingDescription.Attributes = U3DShadingDescription.ShadingFlags.UseDiffuseColor;
					// Shading IDs are the shader index plus one.
					shadingDescription.OriginalShadingID = (uint)(shaderIndex + 1);
					lineSet.LineSetDescription.AddShadingDescription(shadingDescription);
					u3d.ModelResourcePalette.Add(lineSet.Name, lineSet);
					m_iObjCount++;
				}
			}
			// Merges all of obj's meshes into one vertex list and one index list, offsetting each
			// mesh's triangle indices by the vertices already added. If the first mesh has 4
			// vertices, the second mesh's triangle (0, 1, 2) becomes (4, 5, 6). Null meshes are
			// skipped.
			List<BBVector3> vertices = new List<BBVector3>();
			List<int> indices = new List<int>();
			foreach (Autodesk.Revit.DB.Mesh mesh in obj.Meshes)
			{
				if (mesh == null)
				{
					continue;
				}
				int vertexOffset = vertices.Count();
				foreach (XYZ vertex in mesh.Vertices)
				{
					vertices.Add(new BBVector3(vertex.X, vertex.Y, vertex.Z));
				}
				int triangleCount = mesh.NumTriangles;
				for (int t = 0; t < triangleCount; t++)
				{
					MeshTriangle triangle = mesh.get_Triangle(t);
					indices.Add((int)triangle.get_Index(0) + vertexOffset);
					indices.Add((int)triangle.get_Index(1) + vertexOffset);
					indices.Add((int)triangle.get_Index(2) + vertexOffset);
				}
			}
			BBVector3[] meshPoints = vertices.ToArray();
			BoundingBoxXYZ meshSectionBox = m_oActiveView.GetSectionBox();
			// MeshUtility.Intersect clips points and indices against the box planes under the same
			// conditions as lines. An empty result drops all indices, so no faces are written.
			if (m_bUseSectionBox && meshSectionBox != null && meshSectionBox.Enabled && meshPoints != null && meshPoints.Length != 0)
			{
				int[] indexArray = indices.ToArray();
				if (!meshSectionBox.Transform.IsIdentity || ProcessingLinkedFiles)
				{
					MeshUtility.Intersect(GetBoundingPlanes(meshSectionBox), ref meshPoints, ref indexArray);
				}
				if (meshPoints != null && meshPoints.Length != 0)
				{
					indices = indexArray.ToList();
				}
				else
				{
					indices = new List<int>();
				}
			}
			// Three indices make one triangle, so 12 indices give 4 faces.
			int faceCount = 0;
			if (indices != null)
			{
				faceCount = indices.Count() / 3;
			}
			List<U3DBaseFace> faces = new List<U3DBaseFace>();
			int cornerIndex = 0;
			// Each face has three corners that point at positions, with normal index 0 and no
			// texture coordinates, and each face uses shading slot 0.
			for (int m = 0; m < faceCount; m++)
			{
				U3DBaseCornerInfo[] corners = new U3DBaseCornerInfo[3]
				{
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo(),
					new U3DBaseCornerInfo()
				};
				corners[0].PositionIndex = (uint)indices[cornerIndex];
				corners[0].NormalIndex = 0u;
				corners[0].TextureCoordIndex = new uint[0];
				corners[1].PositionIndex = (uint)indices[cornerIndex + 1];
				corners[1].NormalIndex = 0u;
				corners[1].TextureCoordIndex = new uint[0];
				corners[2].PositionIndex = (uint)indices[cornerIndex + 2];
				corners[2].NormalIndex = 0u;
				corners[2].TextureCoordIndex = new uint[0];
				U3DBaseFace face = new U3DBaseFace(0u, corners);
				faces.Add(face);
				cornerIndex += 3;
			}
			if (faces.Count > 0)
			{
				string modelName = obj.Name;
				if (obj.Parent != null)
				{
					modelName = parent + CoreLoc.Translated.StrElement;
				}
				// For a top-level mesh, category is replaced with the type node name, so the mesh
				// node hangs under that type node.
				if (parent == null)
				{
					string typeName = string.Empty;
					KeyValuePair<string, U3DBlockModelNode>? typeNode = GetTypeNode(obj);
					if (!typeNode.HasValue)
					{
						typeNode = AddTypeNode(obj);
						U3DBlockModelNode typeModelNode = typeNode.Value.Value;
						typeName = typeNode.Value.Key;
						addMetaData(obj, typeModelNode, true);
						U3DParentNode categoryParentNode = new U3DParentNode(category);
						typeModelNode.SetParentNode(categoryParentNode);
						u3d.NodePalette.Add(typeName, typeModelNode);
					}
					else
					{
						typeName = typeNode.Value.Key;
					}
					category = typeName;
				}
				if (string.IsNullOrEmpty(modelName))
				{
					modelName = GetUniqueName("-", obj.RevitElement);
				}
				else
				{
					modelName = GetUniqueName(modelName, obj.RevitElement);
				}
				U3DBlockModelNode meshModelNode = new U3DBlockModelNode(modelName, modelName);
				U3DParentNode meshParentNode = new U3DParentNode(category, transformMatrix);
				addMetaData(obj, meshModelNode, false);
				meshModelNode.SetParentNode(meshParentNode);
				u3d.NodePalette.Add(modelName, meshModelNode);
				int meshShaderIndex = AttachShaderModifier(u3d, meshModelNode, obj, out BBColor4 meshDiffuseColor);
				U3DShadingDescription meshShading = new U3DShadingDescription();
				meshShading.OriginalShadingID = (uint)(meshShaderIndex + 1);
				// The mesh resource gets only positions and faces, with null normals and empty
				// colour and texture arrays.
				U3DBlockRightHemisphere rightHemisphere = new U3DBlockRightHemisphere(u3d, modelName, new List<U3DShadingDescription>
				{
					meshShading
				}, meshPoints, null, faces.ToArray(), new BBColor4[0], new BBColor4[0], new U3DTextureCoord[0]);
				u3d.ModelResourcePalette.Add(modelName, rightHemisphere);
				m_iObjCount++;
			}
		}

		/// <summary>
		/// Builds the six clipping planes of a section box that may be rotated. Each plane passes
		/// through Origin + Basis * Min or Origin + Basis * Max on one axis. Min planes use the
		/// basis direction and max planes its negative, so all normals face into the box. For an
		/// identity box from (0,0,0) to (10,5,3), the X planes are x = 0 with normal +X and x = 10
		/// with normal -X.
		/// </summary>
		private static BBPlane[] GetBoundingPlanes(BoundingBoxXYZ bbXYZ)
		{
			Func<XYZ, BBVector3> toVector = (XYZ v) => new BBVector3(v.X, v.Y, v.Z);
			XYZ minX = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisX * bbXYZ.Min.X;
			XYZ minY = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisY * bbXYZ.Min.Y;
			XYZ minZ = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisZ * bbXYZ.Min.Z;
			XYZ maxX = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisX * bbXYZ.Max.X;
			XYZ maxY = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisY * bbXYZ.Max.Y;
			XYZ maxZ = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisZ * bbXYZ.Max.Z;
			return new BBPlane[6]
			{
				new BBPlane(toVector(minX), toVector(bbXYZ.Transform.BasisX)),
				new BBPlane(toVector(minY), toVector(bbXYZ.Transform.BasisY)),
				new BBPlane(toVector(minZ), toVector(bbXYZ.Transform.BasisZ)),
				new BBPlane(toVector(maxX), -toVector(bbXYZ.Transform.BasisX)),
				new BBPlane(toVector(maxY), -toVector(bbXYZ.Transform.BasisY)),
				new BBPlane(toVector(maxZ), -toVector(bbXYZ.Transform.BasisZ))
			};
		}

		/// <summary>
		/// Applies a Revit transform to a point as origin + x·BasisX + y·BasisY + z·BasisZ. With an
		/// identity basis and origin (1, 2, 3), the point (1, 0, 0) becomes (2, 2, 3).
		/// </summary>
		public static XYZ TransformPoint(XYZ point, Transform transform)
		{
			double x = point.X;
			double y = point.Y;
			double z = point.Z;
			XYZ basis = transform.get_Basis(0);
			XYZ basis2 = transform.get_Basis(1);
			XYZ basis3 = transform.get_Basis(2);
			XYZ origin = transform.Origin;
			double x2 = x * basis.X + y * basis2.X + z * basis3.X + origin.X;
			double y2 = x * basis.Y + y * basis2.Y + z * basis3.Y + origin.Y;
			double z2 = x * basis.Z + y * basis2.Z + z * basis3.Z + origin.Z;
			return new XYZ(x2, y2, z2);
		}

		public bool GenerateU3DFileStub(string fileName, int postprocessing, FormProgress pCallback)
		{
			// Stores the progress form for the later progress, cancel and result-code calls;
			// GenerateU3DFile writes to it without null checks when saving.
			m_oCallback = pCallback;
			// The progress form runs the GenerateU3DEvent handlers. This stub returns what they
			// report.
			return (bool)m_oCallback.Invoke(this.GenerateU3DEvent, fileName, postprocessing);
		}

		/// <summary>
		/// Reads the saved file's transmission data and returns the user-visible path of each
		/// external reference whose extension, in lower case, is ".rvt", so ".RVT" also matches.
		/// Missing transmission data gives an empty list.
		/// </summary>
		protected List<string> GetLinkedRevitFiles(View activeView)
		{
			List<string> linkedFiles = new List<string>();
			ModelPath modelPath = ModelPathUtils.ConvertUserVisiblePathToModelPath(activeView.Document.PathName);
			string path = ModelPathUtils.ConvertModelPathToUserVisiblePath(modelPath);
			TransmissionData transmissionData = TransmissionData.ReadTransmissionData(modelPath);
			if (transmissionData != null)
			{
				ICollection<ElementId> allExternalFileReferenceIds = transmissionData.GetAllExternalFileReferenceIds();
				foreach (ElementId referenceId in allExternalFileReferenceIds)
				{
					ExternalFileReference lastSavedReferenceData = transmissionData.GetLastSavedReferenceData(referenceId);
					path = ModelPathUtils.ConvertModelPathToUserVisiblePath(lastSavedReferenceData.GetPath());
					if (Path.GetExtension(path.ToLower()) == ".rvt")
					{
						linkedFiles.Add(path);
					}
				}
			}
			return linkedFiles;
		}

		/// <summary>
		/// True during the link pass. It stops Generate3DObjects from passing the view to the
		/// geometry options, enables section-box clipping in Insert3DObject even for an identity
		/// box, and lets the three-argument Add3DObject apply the link transform.
		/// </summary>
		public bool ProcessingLinkedFiles
		{
			get;
			set;
		}

		/// <summary>
		/// Returns one external file reference for each RevitLinkType in the document.
		/// </summary>
		public static IEnumerable<ExternalFileReference> GetLinkedFileReferences(Document document)
		{
			return new FilteredElementCollector(document).OfClass(typeof(RevitLinkType)).Select(x => x.GetExternalFileReference()).ToList();
		}

		/// <summary>
		/// Keeps only the open documents whose PathName equals a link reference's absolute path,
		/// compared case-sensitively; links that are not loaded yield no document.
		/// </summary>
		public static IEnumerable<Document> GetLinkedDocuments(Document document)
		{
			List<string> linkedFileNames = GetLinkedFileReferences(document).Select(x => ModelPathUtils.ConvertModelPathToUserVisiblePath(x.GetAbsolutePath())).ToList();
			return document.Application.Documents.Cast<Document>().Where((doc) => linkedFileNames.Any((string fileName) => doc.PathName.Equals(fileName)));
		}

		/// <summary>
		/// Runs the whole export in order: link data, camera, categories for host and links,
		/// category and view nodes, host objects, link objects, then the file write. It returns
		/// false when the active view is not 3D or either pass is cancelled, and returns the
		/// GeneratePDFFromU3D result when postprocessing is 1. Otherwise it returns true, including
		/// after a caught CreateU3DException.
		/// </summary>
		public bool GenerateU3DFile(string fileName, int postprocessing)
		{
			ProcessingLinkedFiles = false;
			m_oActiveView = null;
			UIDocument activeUIDocument = m_oRevitApp.ActiveUIDocument;
			View3D activeView3D = activeUIDocument.ActiveView as View3D;
			if (activeView3D == null)
			{
				return false;
			}
			m_oActiveView = activeView3D;
			List<Transform> linkTransforms = new List<Transform>();
			List<ICollection<Element>> linkElements = new List<ICollection<Element>>();
			List<Document> linkDocuments = new List<Document>();
			// For each link instance, finds its open document, keeps only elements that are
			// visible in the active view and have geometry, and stores them with that document and
			// the instance transform.
			if (m_oTDSettings.ExportLinkedModels)
			{
				FilteredElementCollector linkCollector = new FilteredElementCollector(activeUIDocument.Document);
				linkCollector.OfClass(typeof(RevitLinkInstance));
				IList<Element> linkInstances = linkCollector.ToElements();

				Options geometryOptions = new Options();
				List<Document> linkedDocuments = GetLinkedDocuments(activeUIDocument.Document).ToList();
				foreach (Element linkElement in linkInstances)
				{
					RevitLinkInstance linkInstance = linkElement as RevitLinkInstance;
					if (linkInstance == null)
					{
						continue;
					}
					Document linkDocument = null;
					foreach (Document candidate in linkedDocuments)
					{
						// The match test is whether the instance name in lower case contains the
						// document's file name; for example, an instance named "Site.rvt : 1"
						// matches an open document whose file is Site.rvt.
						string candidateFileName = Path.GetFileName(candidate.PathName).ToLower();
						if (linkInstance.Name.ToLower().Contains(candidateFileName))
						{
							linkDocument = candidate;
							break;
						}
					}
					// Instances with no matching open document are skipped, so nothing is exported
					// for them.
					if (linkDocument == null)
					{
						continue;
					}
					IList<Element> linkedElements = new FilteredElementCollector(linkDocument).WhereElementIsNotElementType().ToElements();
					List<Element> visibleElements = new List<Element>();
					foreach (Element linkedElement in linkedElements)
					{
						// Leaves out hidden elements and elements whose category is hidden in the
						// active view; categories that do not allow visibility control are kept
						// regardless.
						if (linkedElement.IsHidden(m_oActiveView))
						{
							continue;
						}
						if (linkedElement.Category != null && linkedElement.Category.get_AllowsVisibilityControl(m_oActiveView) && m_oActiveView.GetCategoryHidden(linkedElement.Category.Id))
						{
							continue;
						}
						GeometryElement geometry = linkedElement.get_Geometry(geometryOptions);
						if (geometry != null && geometry.GetTransformed(Transform.Identity) != null)
						{
							visibleElements.Add(linkedElement);
						}
					}
					// linkElements, linkDocuments and linkTransforms are filled together, so index
					// i refers to the same link in all three.
					linkElements.Add(visibleElements);
					linkDocuments.Add(linkDocument);
					Transform linkTransform = linkInstance.GetTransform();
					linkTransforms.Add(linkTransform);
				}
			}
			m_oCameraToWorld = BBMatrix44.Identity;
			// Sets the view's "Section Box" parameter to 1 when it exists; a view without that
			// parameter is left alone.
			Parameter sectionBoxParameter = m_oActiveView.LookupParameter("Section Box");
			if (sectionBoxParameter != null)
			{
				sectionBoxParameter.Set(1);
			}
			// The camera position lies eyeDistance along the view direction from the eye, where
			// eyeDistance is the distance from the section box origin to the eye; the target is
			// one unit behind the eye. LookAtLH builds the view matrix, the yaw of π turns it half
			// round, and the inverse gives the camera-to-world matrix for the view node.
			BBVector3 viewDirection = new BBVector3(m_oActiveView.ViewDirection.X, m_oActiveView.ViewDirection.Y, m_oActiveView.ViewDirection.Z);
			float eyeDistance = (float)m_oActiveView.GetSectionBox().Transform.Origin.DistanceTo(m_oActiveView.GetOrientation().EyePosition);
			BBVector3 eyePosition = new BBVector3(m_oActiveView.GetOrientation().EyePosition.X, m_oActiveView.GetOrientation().EyePosition.Y, m_oActiveView.GetOrientation().EyePosition.Z);
			BBVector3 cameraTarget = eyePosition - viewDirection;
			BBVector3 cameraPosition = eyePosition + viewDirection * eyeDistance;
			BBVector3 upDirection = new BBVector3(m_oActiveView.UpDirection.X, m_oActiveView.UpDirection.Y, m_oActiveView.UpDirection.Z);
			BBMatrix44 rotation = BBMatrix44.RotationYawPitchRoll((float)Math.PI, 0.0, 0.0);
			m_oCameraToWorld = BBMatrix44.LookAtLH(cameraPosition, cameraTarget, upDirection);
			m_oCameraToWorld *= rotation;
			m_oCameraToWorld.Invert();
			// The collector is given the view id, so only elements visible in the active view are
			// exported from the host.
			IList<Element> viewElements = new FilteredElementCollector(activeUIDocument.Document, activeUIDocument.Document.ActiveView.Id).ToElements();
			try
			{
				U3DFile u3d = new U3DFile(UtilitiesFactory.Worker.CreateFileSourceFactory());
				// Host categories start a fresh set; link categories are appended with reset set
				// to false.
				if (!GenerateCategoriesFromElements(viewElements))
				{
					return false;
				}
				if (m_oTDSettings.ExportLinkedModels)
				{
					int linkCount = linkElements.Count;
					for (int i = 0; i < linkCount; i++)
					{
						GenerateCategoriesFromElements(linkElements[i], reset: false);
					}
				}
				// Category groups are added in culture-sensitive sorted order, each registered
				// through GetUniqueName so that later nodes with the same name get a suffix. The
				// generic category is skipped in the loop and added last under its plain name.
				if (CategorySet != null)
				{
					bool hasGenericCategory = false;
					List<string> categoryNames = new List<string>();
					foreach (string key in CategorySet.Categories.Keys)
					{
						categoryNames.Add(key);
					}
					categoryNames.Sort((string x, string y) => string.Compare(x, y));
					foreach (string categoryName in categoryNames)
					{
						Revit3DCategory revit3DCategory = CategorySet.Categories[categoryName];
						if (revit3DCategory.Name == GenericCategory)
						{
							hasGenericCategory = true;
							continue;
						}
						U3DBlockGroupNode groupNode = new U3DBlockGroupNode(revit3DCategory.Name);
						string uniqueName = GetUniqueName(revit3DCategory.Name, null);
						u3d.NodePalette.Add(uniqueName, groupNode);
					}
					if (hasGenericCategory)
					{
						U3DBlockGroupNode genericGroupNode = new U3DBlockGroupNode(GenericCategory);
						u3d.NodePalette.Add(GenericCategory, genericGroupNode);
					}
				}
				string viewName = "Default";
				U3DBlockViewNode viewNode = new U3DBlockViewNode(viewName, "camera_revit");
				U3DParentNode viewParentNode = new U3DParentNode("", m_oCameraToWorld.Clone());
				viewNode.SetParentNode(viewParentNode);
				u3d.ViewNodePalette.Add(viewName, viewNode);
				// Reserves "Default" with suffix 0, so with UseRevitID off an object named
				// "Default" becomes "Default - 1".
				m_oNamesList.Add(viewName, 0);
				if (!Generate3DObjects(u3d, viewElements))
				{
					return false;
				}
				if (m_oTDSettings.ExportLinkedModels)
				{
					// Each link is exported with its own transform, its document and a cleared
					// material cache. The flag stays true until the next export resets it.
					ProcessingLinkedFiles = true;
					int linkCount = linkElements.Count;
					for (int j = 0; j < linkCount; j++)
					{
						m_oCurrentTransform = linkTransforms[j];
						ICollection<Element> elements = linkElements[j];
						m_oCurrentDocument = linkDocuments[j];
						m_oMaterialMap = null;
						if (!Generate3DObjects(u3d, elements))
						{
							return false;
						}
					}
				}
				// Before writing, the form shows the save message and its caption is set to the
				// product's short name; DoEvents lets the form repaint.
				m_oCallback.SetText(CoreLoc.Translated.StrSaveU3DFile);
				m_oCallback.Text = UtilitiesFactory.Worker.GetBrand().ProductNameShort;
				Application.DoEvents();
				u3d.WriteToFile(fileName);
				if (postprocessing == 2)
				{
					m_oCallback.Text = CoreLoc.Translated.StrSaveToClipboard;
					Application.DoEvents();
					// Places a data object in a custom format that holds the U3D file path; copy:
					// true keeps it on the clipboard after the application exits.
					Clipboard.SetDataObject(new DataObject("Mirilix.Core.Utilities.Redline.U3DClipboardData", fileName), copy: true);
				}
				else if (postprocessing == 1)
				{
					m_oCallback.Text = CoreLoc.Translated.StrSavePDFFile;
					Application.DoEvents();
					// The output name is the U3D path without its extension. After conversion the
					// U3D file is deleted, and any failure to delete is ignored.
					string outputPDFFileName = Path.GetDirectoryName(fileName) + "\\" + Path.GetFileNameWithoutExtension(fileName);
					bool result = GeneratePDFFromU3D(outputPDFFileName, fileName);
					try
					{
						File.Delete(fileName);
					}
					catch (Exception)
					{
					}
					return result;
				}
				// GC.Collect runs only on the U3D-only and clipboard paths.
				GC.Collect();
			}
			catch (CreateU3DException ex)
			{
				if (ex.Result == -1)
				{
					m_oCallback.Result = 1;
				}
			}
			return true;
		}

		/// <summary>
		/// Creates a new DradeZa document with one page sized from freshly loaded 3D settings, not
		/// m_oTDSettings. It adds a 3D annotation covering the page and loads the U3D stream into
		/// it. It then builds views from the settings' view types, background, lighting and render
		/// mode, and saves. It returns false when model data or views cannot be set, or on an
		/// exception, which is logged and sets the form result to -1; otherwise it returns the
		/// result of SaveAs.
		/// </summary>
		public bool GeneratePDFFromU3D(string outputPDFFileName, string inputU3DFileName)
		{
			try
			{
				Documents docs = new Documents(null);
				PushbuttonPub.log.Log("Create new document...");
				DradeZa.Document document = docs.CreateNewDocument();
				ThreeDSettings settings = new ThreeDSettings();
				settings.Load();
				// TransactionEnd in the finally block closes the transaction on every path,
				// including the early false returns.
				document.TransactionStart("*CreatePDFfromU3DTransaction", DocTransRebuildEnum.Rebuild, null);
				try
				{
					Application.DoEvents();
					PushbuttonPub.log.Log("Insert page...");
					document.Pages.Insert(0, settings.Width, settings.Height, 1, 0, null, 0);
					Page page = document.DocCatalog.Pages[0];
					if (page != null)
					{
						PushbuttonPub.log.Log("Add Annotation...");
						DradeZa.Annotations.Annotation3D annotation3D = page.Annotations.Add(DradeZa.Annotations.AnnotationTypeEnu.ThreeD, null) as DradeZa.Annotations.Annotation3D;
						if (annotation3D != null)
						{
							PushbuttonPub.log.Log("Set model data...");
							DradeZa.PDFGraphics3D.View3DAddType types = settings.View3DAddType;
							DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum lighting = settings.Lighting;
							DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum renderMode = settings.RenderMode;
							using (FileStream stream = File.OpenRead(inputU3DFileName))
							{
								if (!annotation3D.SetModelData(stream, new Mirilix.Core.Graphics.BBRectangleF(0f, 0f, page.Width, page.Height)))
								{
									return false;
								}
							}
							// The persist argument comes from one flag bit of the settings' view
							// types.
							bool persist = ((int)types & 268435456) == 268435456;
							bool hasRenderModeChanged = false;
							List<DradeZa.PDFGraphics3D.View3D> views = DradeZa.PDFGraphics3DWin.ViewListBuilder.BuildViews(annotation3D, false, types, WinExtentions.ToBBColor(settings.Background), lighting, renderMode, ref hasRenderModeChanged, null);
							if (!annotation3D.SetModelViews(persist, false, hasRenderModeChanged, views))
							{
								return false;
							}
						}
						// Unload(true) runs whether or not the annotation could be created.
						page.Annotations.Unload(true);
						PushbuttonPub.log.Log("Save PDF file...");
						return document.SaveAs(outputPDFFileName, DradeZa.Document.SaveTypeEnum.FullSave, -1);
					}
				}
				finally
				{
					document.TransactionEnd();
				}
			}
			catch (Exception e)
			{
				// The inner exception's message is appended on a new line for the log.
				string newMessage = e.Message;
				if (e.InnerException != null)
				{
					newMessage = newMessage + "\n" + e.InnerException.Message;
				}
				PushbuttonPub.log.Err("GeneratePDFFromU3D", newMessage, e);
				DradeZa.Util.PDFUtil.Report.Err(e);
				m_oCallback.Result = -1;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Adds the category name of each element, or the generic name when it has none, to
		/// m_oCategorySet; with reset false the names are appended to the existing set. With a
		/// progress form attached, it reports "n of count" and returns false with result 2 when the
		/// user cancels.
		/// </summary>
		protected bool GenerateCategoriesFromElements(ICollection<Element> elements, bool reset = true)
		{
			if (reset)
			{
				m_oCategorySet = new Revit3DCategorySet();
			}
			int processed = 0;
			int count = elements.Count;
			if (m_oCallback != null)
			{
				m_oCallback.Text = CoreLoc.Translated.StrGenerateCategoriesProgress;
				m_oCallback.EnableTimer = false;
				m_oCallback.Begin(0, count);
				Application.DoEvents();
			}
			foreach (Element element in elements)
			{
				if (m_oCallback != null)
				{
					if (m_oCallback.DialogResult == DialogResult.Cancel)
					{
						m_oCallback.Result = 2;
						return false;
					}
					string progressText = string.Format(CoreLoc.Translated.StrProcessingElement2, ++processed, count);
					m_oCallback.SetText(progressText);
					m_oCallback.StepTo(processed);
					Application.DoEvents();
				}
				string categoryName = GenericCategory;
				if (element.Category != null)
				{
					categoryName = element.Category.Name;
				}
				m_oCategorySet.AddCategory(categoryName);
			}
			return true;
		}

		/// <summary>
		/// Copies a Revit transform into a matrix with the basis vectors as rows 1–3 and the origin
		/// in row 4. A pure move to (5, 0, 0) gives M41 = 5 and identity elsewhere. A quarter turn
		/// about Z has BasisX (0, 1, 0), so M11 = 0 and M12 = 1.
		/// </summary>
		protected BBMatrix44 GetTransformationMatrix(Transform transform)
		{
			BBMatrix44 result = BBMatrix44.Identity;
			result.M11 = transform.BasisX.X;
			result.M12 = transform.BasisX.Y;
			result.M13 = transform.BasisX.Z;
			result.M21 = transform.BasisY.X;
			result.M22 = transform.BasisY.Y;
			result.M23 = transform.BasisY.Z;
			result.M31 = transform.BasisZ.X;
			result.M32 = transform.BasisZ.Y;
			result.M33 = transform.BasisZ.Z;
			result.M41 = transform.Origin.X;
			result.M42 = transform.Origin.Y;
			result.M43 = transform.Origin.Z;
			return result;
		}

		/// <summary>
		/// Strips every character outside U+0020–U+007F when RemoveCharacters is on and otherwise
		/// returns the input unchanged; no character is escaped. For example, "Wänd\n" becomes
		/// "Wnd".
		/// </summary>
		protected string EscapeXMLEntities(string inputString)
		{
			if (m_oTDSettings == null || !m_oTDSettings.RemoveCharacters)
			{
				return inputString;
			}
			inputString = System.Text.RegularExpressions.Regex.Replace(inputString, "[^\\u0020-\\u007F]", "");
			return inputString;
		}

		/// <summary>
		/// Writes parameters as an XML fragment with no declaration: a "namespace" element with one
		/// "item" per named parameter, holding its name and value. Instance mode also appends an
		/// element id item, while type mode reads the parameters of the element's type. Returns an
		/// empty string when properties are off, the element is null, no item was written or
		/// anything throws.
		/// </summary>
		protected string GenerateMetadata(Element element, bool type = false)
		{
			string metaData = string.Empty;
			if (m_bExportProperties && element != null)
			{
				try
				{
					using (StringWriter stringWriter = new StringWriter())
					{
						int itemCount = 0;
						XmlWriterSettings settings = new XmlWriterSettings();
						settings.OmitXmlDeclaration = true;
						using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, settings))
						{
							xmlWriter.WriteStartElement("namespace");
							xmlWriter.WriteAttributeString("name", "Contoso Revit PDF Plugin");
							string itemName = string.Empty;
							string itemValue = string.Empty;
							if (!type)
							{
								ParameterSet parameters = element.Parameters;
								if (parameters != null)
								{
									itemName = string.Empty;
									itemValue = string.Empty;
									foreach (Parameter parameter in parameters)
									{
										itemName = string.Empty;
										if (parameter.Definition != null)
										{
											itemName = parameter.Definition.Name;
										}
										if (string.IsNullOrEmpty(itemName))
										{
											continue;
										}
										itemValue = string.Empty;
										// An element-id parameter shows the referenced element's
										// name, or an empty value when that element cannot be
										// found.
										if (parameter.StorageType == StorageType.ElementId)
										{
											Element valueElement = element.Document.GetElement(parameter.AsElementId());
											if (valueElement != null)
											{
												itemValue = valueElement.Name;
											}
										}
										else
										{
											// Uses the formatted value first and the raw string as
											// fallback; a null result ends up as an empty value.
											itemValue = parameter.AsValueString();
											if (string.IsNullOrEmpty(itemValue))
											{
												itemValue = parameter.AsString();
											}
										}
										if (itemValue == null)
										{
											itemValue = string.Empty;
										}
										xmlWriter.WriteStartElement("item");
										xmlWriter.WriteAttributeString("name", EscapeXMLEntities(itemName));
										xmlWriter.WriteAttributeString("value", EscapeXMLEntities(itemValue));
										xmlWriter.WriteEndElement();
										itemCount++;
									}
								}
								try
								{
									itemName = CoreLoc.Translated.StrElementID;
									long elementId = Revit3DCategorySet.GetElementId(element.Id);
									itemValue = elementId.ToString();
									xmlWriter.WriteStartElement("item");
									xmlWriter.WriteAttributeString("name", EscapeXMLEntities(itemName));
									xmlWriter.WriteAttributeString("value", EscapeXMLEntities(itemValue));
									xmlWriter.WriteEndElement();
									itemCount++;
								}
								catch
								{
								}
							}
							else
							{
								ElementId typeId = element.GetTypeId();
								ElementType elementType = element.Document.GetElement(typeId) as ElementType;
								if (elementType != null && elementType.Parameters != null)
								{
									foreach (Parameter typeParameter in elementType.Parameters)
									{
										itemName = string.Empty;
										if (typeParameter.Definition != null)
										{
											itemName = typeParameter.Definition.Name;
										}
										if (string.IsNullOrEmpty(itemName))
										{
											continue;
										}
										itemValue = string.Empty;
										if (typeParameter.StorageType == StorageType.ElementId)
										{
											Element valueElement = element.Document.GetElement(typeParameter.AsElementId());
											if (valueElement != null)
											{
												itemValue = valueElement.Name;
											}
										}
										else if (typeParameter.StorageType == StorageType.Integer)
										{
											// Integer and double type parameters are written raw
											// with ToString, so doubles appear in Revit's internal
											// units with current-culture formatting.
											try
											{
												itemValue = typeParameter.AsInteger().ToString();
											}
											catch
											{
											}
										}
										else if (typeParameter.StorageType == StorageType.Double)
										{
											try
											{
												itemValue = typeParameter.AsDouble().ToString();
											}
											catch
											{
											}
										}
										else
										{
											itemValue = typeParameter.AsValueString();
											if (string.IsNullOrEmpty(itemValue))
											{
												itemValue = typeParameter.AsString();
											}
										}
										if (itemValue == null)
										{
											itemValue = string.Empty;
										}
										xmlWriter.WriteStartElement("item");
										xmlWriter.WriteAttributeString("name", EscapeXMLEntities(itemName));
										xmlWriter.WriteAttributeString("value", EscapeXMLEntities(itemValue));
										xmlWriter.WriteEndElement();
										itemCount++;
									}
								}
							}
							xmlWriter.WriteEndElement();
						}
						// Counts items rather than checking the writer text, since the namespace
						// element is written even when there are no items.
						if (itemCount > 0)
						{
							metaData = stringWriter.ToString();
						}
					}
				}
				catch (Exception)
				{
				}
			}
			return metaData;
		}

		/// <summary>
		/// Converts each element's geometry into U3D objects. Top-level meshes, solids and, when
		/// enabled, polylines go straight to Add3DObject. Instances are unpacked to two levels here
		/// and deeper through RecurseElementParsing. Returns false only on cancel; an exception
		/// inside one element is logged and the loop moves on.
		/// </summary>
		protected bool Generate3DObjects(U3DFile u3d, ICollection<Element> elements)
		{
			int processed = 0;
			int count = elements.Count;
			if (m_oCallback != null)
			{
				m_oCallback.Text = CoreLoc.Translated.StrU3DProgress;
				m_oCallback.EnableTimer = false;
				m_oCallback.Begin(0, count);
				Application.DoEvents();
			}
			foreach (Element element in elements)
			{
				if (element == null)
				{
					continue;
				}
				try
				{
					PushbuttonPub.log.Debug("Generate3DObjects", "Processing element : " + element.Name);
					// processed grows only while a progress form is attached, so without one the
					// collection every 1000 elements never runs.
					if (processed > 0 && processed % 1000 == 0)
					{
						GC.Collect();
					}
					if (m_oCallback != null)
					{
						if (m_oCallback.DialogResult == DialogResult.Cancel)
						{
							m_oCallback.Result = 2;
							return false;
						}
						string progressText = string.Format(CoreLoc.Translated.StrProcessingElement, ++processed, count, m_iObjCount);
						m_oCallback.SetText(progressText);
						m_oCallback.StepTo(processed);
						Application.DoEvents();
					}
					Options options = new Options();
					// Host geometry is taken for the active view; linked elements are read without
					// a view.
					if (!ProcessingLinkedFiles)
					{
						options.View = m_oActiveView;
					}
					GeometryElement geometry = element.get_Geometry(options);
					GeometryElement transformedGeometry = null;
					if (geometry != null)
					{
						transformedGeometry = geometry.GetTransformed(Transform.Identity);
					}
					if (transformedGeometry == null)
					{
						continue;
					}
					GenerateMetadata(element);
					foreach (GeometryObject geometryObject in transformedGeometry)
					{
						// Each top-level geometry object starts from identity. For an instance,
						// the matrix becomes the link transform applied after the instance
						// transform, since Transform.Multiply applies its argument first.
						m_oTransformMatrix = BBMatrix44.Identity;
						if (geometryObject is GeometryInstance)
						{
							GeometryElement symbolGeometry = ((GeometryInstance)geometryObject).SymbolGeometry;
							GeometryElement instanceGeometry = null;
							if (symbolGeometry != null)
							{
								instanceGeometry = symbolGeometry.GetTransformed(Transform.Identity);
							}
							if (instanceGeometry == null)
							{
								continue;
							}
							Transform instanceTransform = ((GeometryInstance)geometryObject).Transform;
							instanceTransform = m_oCurrentTransform.Multiply(instanceTransform);
							m_oTransformMatrix = GetTransformationMatrix(instanceTransform);
							// rootObj collects the instance's parts. The first solid creates it,
							// because Add3DObject makes a parent when given a parent geometry
							// object, and later solids and meshes become its children. Meshes that
							// arrive before any solid are inserted at once.
							Revit3DObject rootObj = null;
							foreach (GeometryObject symbolObject in instanceGeometry)
							{
								if (symbolObject is Autodesk.Revit.DB.Mesh)
								{
									rootObj = Add3DObject(element, (Autodesk.Revit.DB.Mesh)symbolObject, u3d, geometryObject, rootObj);
								}
								else if (symbolObject is GeometryInstance)
								{
									Transform nestedTransform = ((GeometryInstance)symbolObject).Transform;
									BBMatrix44 nestedMatrix = GetTransformationMatrix(nestedTransform);
									// A nested instance's matrix is the child's matrix times the
									// outer one, which matches the row layout of
									// GetTransformationMatrix.
									nestedMatrix *= m_oTransformMatrix;
									GeometryElement nestedSymbolGeometry = ((GeometryInstance)symbolObject).SymbolGeometry;
									GeometryElement nestedGeometry = null;
									if (nestedSymbolGeometry != null)
									{
										nestedGeometry = nestedSymbolGeometry.GetTransformed(Transform.Identity);
									}
									if (nestedGeometry == null)
									{
										continue;
									}
									foreach (GeometryObject nestedObject in nestedGeometry)
									{
										if (nestedObject is Autodesk.Revit.DB.Mesh)
										{
											rootObj = Add3DObject(element, (Autodesk.Revit.DB.Mesh)nestedObject, u3d, symbolObject, rootObj, nestedMatrix);
										}
										else if (nestedObject is Solid)
										{
											rootObj = Add3DObject(element, nestedObject, u3d, symbolObject, rootObj, nestedMatrix);
										}
										else if (nestedObject is GeometryInstance)
										{
											// Failures below the second level are swallowed, so
											// the rest of the element still exports.
											try
											{
												rootObj = RecurseElementParsing(nestedObject as GeometryInstance, element, symbolObject, u3d, rootObj, nestedMatrix);
											}
											catch
											{
											}
										}
									}
								}
								else if (symbolObject is Solid)
								{
									rootObj = Add3DObject(element, symbolObject, u3d, geometryObject, rootObj);
								}
							}
							// More than one part is written as a group. A single part is unwrapped
							// and its Parent cleared, so Insert3DObject treats it as top level and
							// names it by its own name.
							if (rootObj != null)
							{
								if (rootObj.Children.Count > 1)
								{
									Insert3DObject(u3d, rootObj, null);
								}
								else if (rootObj.Children.Count == 1)
								{
									rootObj.Children[0].Parent = null;
									Insert3DObject(u3d, rootObj.Children[0], null);
								}
							}
						}
						else if (geometryObject is Autodesk.Revit.DB.Mesh)
						{
							// A direct mesh is inserted at once with an identity matrix, so
							// Insert3DObject falls back to m_oTransformMatrix.
							Add3DObject(element, (Autodesk.Revit.DB.Mesh)geometryObject, u3d, geometryObject, null);
						}
						else if (geometryObject is Solid)
						{
							// The three-argument overload applies the link transform during the
							// link pass.
							Add3DObject(element, geometryObject, u3d);
						}
						else if (geometryObject is PolyLine && m_bExportPolyLines)
						{
							Add3DObject(element, (PolyLine)geometryObject, u3d, geometryObject, null);
						}
					}
				}
				catch (Exception e)
				{
					PushbuttonPub.log.Err("Generate3DObjects failed", null, e);
				}
			}
			PushbuttonPub.log.Debug("Generate3DObjects", "Done processing elements.");
			return true;
		}

		/// <summary>
		/// Parses a nested geometry instance into parentObject, creating it from the element when
		/// it is null, and returns it so callers keep collecting into the same object. geoObject is
		/// passed unchanged as the parent geometry for each Add3DObject call.
		/// </summary>
		protected Revit3DObject RecurseElementParsing(GeometryInstance geometryInstance, Element element, GeometryObject geoObject, U3DFile u3d, Revit3DObject parentObject, BBMatrix44 parentMatrix)
		{
			Transform instanceTransform;
			BBMatrix44 instanceMatrix;
			if (parentObject == null)
			{
				string categoryName = GenericCategory;
				if (element.Category != null)
				{
					categoryName = element.Category.Name;
				}
				parentObject = new Revit3DObject(element.Name, categoryName, element);
			}
			// The accumulated matrix passes down to the meshes, solids and nested instances, and
			// each level multiplies its own transform by its parent's.
			GeometryElement instanceGeometry = geometryInstance.SymbolGeometry.GetTransformed(Transform.Identity);
			instanceTransform = geometryInstance.Transform;
			instanceMatrix = GetTransformationMatrix(instanceTransform);
			instanceMatrix *= parentMatrix;
			foreach (GeometryObject geometryObject in instanceGeometry)
			{
				if (geometryObject is Autodesk.Revit.DB.Mesh)
				{
					parentObject = Add3DObject(element, (Autodesk.Revit.DB.Mesh)geometryObject, u3d, geoObject, parentObject, instanceMatrix);
				}
				else if (geometryObject is GeometryInstance)
				{
					parentObject = RecurseElementParsing(geometryObject as GeometryInstance, element, geometryObject, u3d, parentObject, instanceMatrix);
				}
				else if (geometryObject is Solid)
				{
					parentObject = Add3DObject(element, geometryObject, u3d, geoObject, parentObject, instanceMatrix);
				}
			}
			return parentObject;
		}

		/// <summary>
		/// Clears the object counter, the shader table and the category set; the names table, type
		/// nodes and material cache are left untouched.
		/// </summary>
		protected void Reset()
		{
			m_iObjCount = 0;
			m_oMatterialDescription = new Dictionary<string, int>();
			m_oCategorySet = new Revit3DCategorySet();
		}

		/// <summary>
		/// Loads every Material of the current link document, or of the active document for the
		/// host, into m_oMaterialMap keyed by numeric id. Items that are not Materials are skipped.
		/// </summary>
		private void GetAllMaterials()
		{
			m_oMaterialMap = new Hashtable();
			FilteredElementCollector collector = null;
			if (m_oCurrentDocument == null)
			{
				collector = new FilteredElementCollector(m_oRevitApp.ActiveUIDocument.Document);
			}
			else
			{
				collector = new FilteredElementCollector(m_oCurrentDocument);
			}
			FilteredElementIterator iterator = collector.OfClass(typeof(Material)).GetElementIterator();
			iterator.Reset();
			bool hasNext = iterator.MoveNext();
			while (hasNext)
			{
				Material material = iterator.Current as Material;
				if (material == null)
				{
					hasNext = iterator.MoveNext();
					continue;
				}
				long elementId = Revit3DCategorySet.GetElementId(material.Id);
				m_oMaterialMap.Add(elementId, material);
				hasNext = iterator.MoveNext();
			}
		}

		/// <summary>
		/// Fills the cache on first use; Hashtable returns null for an id it does not hold, so an
		/// unknown id gives null.
		/// </summary>
		protected Material GetMaterial(ElementId materialElementId)
		{
			if (m_oMaterialMap == null)
			{
				GetAllMaterials();
			}
			long elementId = Revit3DCategorySet.GetElementId(materialElementId);
			return (Material)m_oMaterialMap[elementId];
		}

		/// <summary>
		/// Passes no file, so nothing built along this chain is inserted.
		/// </summary>
		protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject)
		{
			return Add3DObject(element, geoObject, (U3DFile)null);
		}

		/// <summary>
		/// A face with no material (id -1) takes its category's material when the category has one;
		/// otherwise the cache lookup runs and may return null.
		/// </summary>
		protected Material GetMaterial(Element element, Autodesk.Revit.DB.Face face)
		{
			if (Revit3DCategorySet.GetElementId(face.MaterialElementId) == -1 && element.Category != null && element.Category.Material != null)
			{
				return element.Category.Material;
			}
			return GetMaterial(face.MaterialElementId);
		}

		/// <summary>
		/// Applies the same rule to meshes; a null mesh gives null.
		/// </summary>
		protected Material GetMaterial(Element element, Autodesk.Revit.DB.Mesh mesh)
		{
			if (mesh == null)
			{
				return null;
			}
			if (Revit3DCategorySet.GetElementId(mesh.MaterialElementId) == -1 && element.Category != null && element.Category.Material != null)
			{
				return element.Category.Material;
			}
			return GetMaterial(mesh.MaterialElementId);
		}

		/// <summary>
		/// During the link pass, an identity current matrix becomes the link transform, so
		/// top-level solids of linked elements pick it up. It then calls the five-argument overload
		/// with no parent.
		/// </summary>
		protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject, U3DFile u3d)
		{
			if (m_oTransformMatrix.IsIdentity() && ProcessingLinkedFiles)
			{
				Transform identity = Transform.Identity;
				identity = m_oCurrentTransform.Multiply(identity);
				m_oTransformMatrix = GetTransformationMatrix(identity);
			}
			return Add3DObject(element, geoObject, u3d, null, null);
		}

		protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject)
		{
			BBMatrix44 transformationMatrix = BBMatrix44.Identity;
			return Add3DObject(element, geoObject, u3d, parentGeoObject, parentObject, transformationMatrix);
		}

		/// <summary>
		/// Turns a solid into Revit3DObjects; anything that is not a Solid returns null. With
		/// MergeObjectMeshes, all triangulated faces form one object coloured by the first face
		/// that has a material, or grey 128 otherwise. That object is inserted at once, null is
		/// returned and parentObject is ignored.
		/// </summary>
		protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject, BBMatrix44 transformationMatrix)
		{
			Solid solid = geoObject as Solid;
			if (solid == null)
			{
				return null;
			}
			string categoryName = GenericCategory;
			if (element.Category != null)
			{
				categoryName = element.Category.Name;
			}
			string name = element.Name;
			if (m_eCreationStrategy == ObjectCreationStrategy.MergeObjectMeshes)
			{
				Revit3DObject mergedObject = new Revit3DObject(name, categoryName, element);
				if (!transformationMatrix.IsIdentity())
				{
					mergedObject.TransformMatrix = transformationMatrix;
				}
				foreach (Autodesk.Revit.DB.Face face in solid.Faces)
				{
					Autodesk.Revit.DB.Mesh mesh = face.Triangulate();
					mergedObject.Meshes.Add(mesh);
					if (mergedObject.ObjectMaterial == null)
					{
						Material material = GetMaterial(element, face);
						if (material != null)
						{
							mergedObject.ObjectColor = material.Color;
							mergedObject.Transparency = material.Transparency;
							mergedObject.ObjectMaterial = material;
						}
					}
				}
				if (mergedObject.ObjectMaterial == null)
				{
					mergedObject.ObjectColor = new Autodesk.Revit.DB.Color((byte)128, (byte)128, (byte)128);
				}
				if (u3d != null)
				{
					Insert3DObject(u3d, mergedObject, null);
				}
				return null;
			}
			// A parent is created when none was passed but a parent geometry object was; this is
			// how instance parts start rootObj.
			if (CreationStrategy == ObjectCreationStrategy.SplitObjectOnMaterial)
			{
				if (parentObject == null && parentGeoObject != null)
				{
					parentObject = new Revit3DObject(name, categoryName, element);
				}
				Revit3DObject solidObject = new Revit3DObject(name, categoryName, element);
				if (!transformationMatrix.IsIdentity())
				{
					solidObject.TransformMatrix = transformationMatrix;
				}
				Dictionary<string, List<Autodesk.Revit.DB.Face>> facesByColor = new Dictionary<string, List<Autodesk.Revit.DB.Face>>();
				// A face with painted regions contributes each region instead of the whole face,
				// and faces without a material share the empty key. For example, a wall with five
				// concrete faces and one painted face in another colour yields two keys.
				foreach (Autodesk.Revit.DB.Face face in solid.Faces)
				{
					IList<Autodesk.Revit.DB.Face> regions = face.GetRegions();
					string colorKey;
					if (regions != null && regions.Count > 0)
					{
						foreach (Autodesk.Revit.DB.Face region in regions)
						{
							Material regionMaterial = GetMaterial(element, region);
							colorKey = string.Empty;
							if (regionMaterial != null)
							{
								// The key is red-blue-green of the material colour, so materials
								// with the same colour fall into one group.
								colorKey = regionMaterial.Color.Red + "-" + regionMaterial.Color.Blue + "-" + regionMaterial.Color.Green;
							}
							if (!facesByColor.ContainsKey(colorKey))
							{
								facesByColor[colorKey] = new List<Autodesk.Revit.DB.Face>();
							}
							facesByColor[colorKey].Add(region);
						}
						continue;
					}
					Material faceMaterial = GetMaterial(element, face);
					colorKey = string.Empty;
					if (faceMaterial != null)
					{
						colorKey = faceMaterial.Color.Red + "-" + faceMaterial.Color.Blue + "-" + faceMaterial.Color.Green;
					}
					if (!facesByColor.ContainsKey(colorKey))
					{
						facesByColor[colorKey] = new List<Autodesk.Revit.DB.Face>();
					}
					facesByColor[colorKey].Add(face);
				}
				int count = facesByColor.Keys.Count;
				if (count == 0)
				{
					return parentObject;
				}
				// A single group fills solidObject's own meshes. Its material is non-null whenever
				// the key is non-empty, because that key came from the material of one of these
				// faces.
				if (count == 1)
				{
					string key = facesByColor.Keys.First();
					List<Autodesk.Revit.DB.Face> keyFaces = facesByColor[key];
					foreach (Autodesk.Revit.DB.Face keyFace in keyFaces)
					{
						Autodesk.Revit.DB.Mesh mesh = keyFace.Triangulate();
						solidObject.Meshes.Add(mesh);
					}
					if (solidObject.Meshes.Count == 0)
					{
						return parentObject;
					}
					Material material = GetMaterial(element, keyFaces[0]);
					if (key != string.Empty)
					{
						solidObject.ObjectColor = material.Color;
						solidObject.Transparency = material.Transparency;
						solidObject.ObjectMaterial = material;
					}
					else
					{
						solidObject.ObjectColor = new Autodesk.Revit.DB.Color((byte)128, (byte)128, (byte)128);
					}
				}
				else if (count > 1)
				{
					// Several groups become child objects named after their material, each with
					// that material's colour or grey 128. Groups that triangulate to no meshes are
					// dropped.
					foreach (string faceKey in facesByColor.Keys)
					{
						string materialName = string.Empty;
						List<Autodesk.Revit.DB.Face> keyFaces = facesByColor[faceKey];
						Material keyMaterial = GetMaterial(element, keyFaces[0]);
						if (keyMaterial != null)
						{
							materialName = keyMaterial.Name;
						}
						Revit3DObject materialObject = new Revit3DObject(materialName, categoryName, element);
						if (faceKey != string.Empty)
						{
							if (keyMaterial != null)
							{
								materialObject.ObjectColor = keyMaterial.Color;
								materialObject.Transparency = keyMaterial.Transparency;
								materialObject.ObjectMaterial = keyMaterial;
							}
							else
							{
								materialObject.ObjectColor = new Autodesk.Revit.DB.Color((byte)128, (byte)128, (byte)128);
							}
						}
						else
						{
							materialObject.ObjectColor = new Autodesk.Revit.DB.Color((byte)128, (byte)128, (byte)128);
						}
						foreach (Autodesk.Revit.DB.Face materialFace in keyFaces)
						{
							Autodesk.Revit.DB.Mesh materialMesh = materialFace.Triangulate();
							materialObject.Meshes.Add(materialMesh);
						}
						if (materialObject.Meshes.Count != 0)
						{
							solidObject.Children.Add(materialObject);
						}
					}
				}
				// With a parent, the solid is attached and the parent returned; otherwise the
				// solid is inserted at once when a file was given.
				if (parentObject != null)
				{
					parentObject.Children.Add(solidObject);
					solidObject.Parent = parentObject;
					return parentObject;
				}
				if (u3d != null)
				{
					Insert3DObject(u3d, solidObject, null);
				}
				return parentObject;
			}
			// Any other strategy value adds nothing.
			return parentObject;
		}

		/// <summary>
		/// Wraps one polyline in a black object with no matrix of its own, so Insert3DObject uses
		/// m_oTransformMatrix. The object is attached to parentObject when one is given, and
		/// otherwise inserted at once.
		/// </summary>
		protected Revit3DObject Add3DObject(Element element, PolyLine polyLine, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject)
		{
			string categoryName = GenericCategory;
			if (element.Category != null)
			{
				categoryName = element.Category.Name;
			}
			Revit3DObject polyLineObject = new Revit3DObject(element.Name, categoryName, element);
			if (polyLineObject.PolyLines == null)
			{
				polyLineObject.PolyLines = new List<PolyLine>();
			}
			polyLineObject.PolyLines.Add(polyLine);
			polyLineObject.ObjectColor = new Autodesk.Revit.DB.Color((byte)0, (byte)0, (byte)0);
			if (parentObject != null)
			{
				parentObject.Children.Add(polyLineObject);
				polyLineObject.Parent = parentObject;
				return parentObject;
			}
			if (u3d != null)
			{
				Insert3DObject(u3d, polyLineObject, null);
			}
			return parentObject;
		}

		/// <summary>
		/// The identity matrix here means Insert3DObject falls back to m_oTransformMatrix.
		/// </summary>
		protected Revit3DObject Add3DObject(Element element, Autodesk.Revit.DB.Mesh mesh, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject)
		{
			BBMatrix44 transformatinoMatrix = BBMatrix44.Identity;
			return Add3DObject(element, mesh, u3d, parentGeoObject, parentObject, transformatinoMatrix);
		}

		/// <summary>
		/// Wraps one mesh with its material's colour and transparency, or grey 128 when no material
		/// is found, and stores a non-identity matrix on the object. Returns parentObject, which is
		/// null when the object was inserted directly.
		/// </summary>
		protected Revit3DObject Add3DObject(Element element, Autodesk.Revit.DB.Mesh mesh, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject, BBMatrix44 transformatinoMatrix)
		{
			string categoryName = GenericCategory;
			if (element.Category != null)
			{
				categoryName = element.Category.Name;
			}
			Revit3DObject meshObject = new Revit3DObject(element.Name, categoryName, element);
			if (!transformatinoMatrix.IsIdentity())
			{
				meshObject.TransformMatrix = transformatinoMatrix;
			}
			meshObject.Meshes.Add(mesh);
			Material material = GetMaterial(element, mesh);
			if (material != null)
			{
				meshObject.ObjectColor = material.Color;
				meshObject.Transparency = material.Transparency;
				meshObject.ObjectMaterial = material;
			}
			else
			{
				meshObject.ObjectColor = new Autodesk.Revit.DB.Color((byte)128, (byte)128, (byte)128);
			}
			if (parentObject != null)
			{
				parentObject.Children.Add(meshObject);
				meshObject.Parent = parentObject;
				return parentObject;
			}
			if (u3d != null)
			{
				Insert3DObject(u3d, meshObject, null);
			}
			return parentObject;
		}
	}
}
