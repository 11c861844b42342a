/*
 * Turns the elements of the active Revit 3D view into a U3D scene and writes it to a file, which
 * can then be put on the clipboard or passed through a PDF step. GenerateU3DFileStub raises
 * GenerateU3DEvent on the progress form's thread, which runs GenerateU3DFile. That method builds
 * the camera, runs GenerateCategoriesFromElements to make the category group nodes, and then runs
 * Generate3DObjects. Generate3DObjects walks each element's geometry through the Add3DObject
 * overloads into Revit3DObject trees, and Insert3DObject turns those trees into nodes, meshes,
 * materials and shaders. Several fields carry state between these steps: m_oNamesList keeps node
 * names unique, GenerateMetadata fills m_sMetadata and Insert3DObject consumes it,
 * Generate3DObjects sets m_oTransformMatrix as a fallback transform, and m_oMatterialDescription
 * shares shaders between objects. m_oActiveView has to be set before any object is inserted,
 * because Insert3DObject reads its section box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.BooleanOps;
using Mirilix.NORTEVEX.U3D;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.WelvoDor.Properties;
using Mirilix.Core.Utilities.GUI;
using SelviDex;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.Redline;

using Autodesk.Revit.DB;
using U3DParentNode = Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode;

namespace Mirilix.WelvoDor.U3D
{
    /// <summary>
    /// Holds the export state for a single model. The name counters and type nodes persist for the
    /// life of the instance, and Reset does not clear them.
    /// </summary>
    public class Revit3DModel
    {
        /// <summary>
        /// Copied from the settings in the constructor. Insert3DObject clips meshes to the view's
        /// section box only while this is true and the box is enabled.
        /// </summary>
        protected bool m_bUseSectionBox = true;
        /// <summary>
        /// When this is false, GenerateMetadata returns with m_sMetadata left empty, so no node
        /// receives metadata.
        /// </summary>
        protected bool m_bExportProperties = true;

        /// <summary>
        /// Rebuilt by GenerateCategoriesFromElements on each run. Insert3DObject uses it to decide
        /// whether a top-level object's category has a group node or falls back to GenericCategory.
        /// </summary>
        protected Revit3DCategorySet m_oCategorySet;

        /// <summary>
        /// Read only by the Solid overload of Add3DObject. Any value other than OneObject and
        /// SplitObjectOnMaterial makes that overload return without building anything.
        /// </summary>
        protected ObjectCreationStrategy m_eCreationStrategy =
            ObjectCreationStrategy.SplitObjectOnMaterial;
        protected Autodesk.Revit.UI.UIApplication m_oRevitApp;
        /// <summary>
        /// Loaded once in the constructor. It supplies the section box, property export, Revit ID
        /// naming and character filtering flags.
        /// </summary>
        protected ThreeDSettings m_oTDSettings;
        // Basic Naming
        protected Dictionary<string, int> m_oNamesList = new Dictionary<string, int>();
        // material
        protected int m_iObjCount;
        /// <summary>
        /// Maps a material key of the form "red-green-blue-opacity" to the shader index that was
        /// created for it, so objects with the same colour and opacity reuse a single shader.
        /// </summary>
        protected Dictionary<string, int> m_oMatterialDescription = new Dictionary<string, int>();
        protected int m_iMeshCount;
        // Transform Matrix
        private BBMatrix44 m_oTransformMatrix = BBMatrix44.Identity;
        // type node
        protected Dictionary<string, KeyValuePair<string, U3DBlockModelNode>> m_oTypeNodes =
            new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
        // Camera matrix
        protected BBMatrix44 m_oCameraToWorld = BBMatrix44.Identity;

        /// <summary>
        /// Set by GenerateU3DFileStub. Several methods cast it to FormProgress, so the form passed
        /// in has to be of that type for those casts to succeed.
        /// </summary>
        private IProgressCallback m_oCallback;
        /// <summary>
        /// Set by GenerateU3DFile from the active document view. Insert3DObject dereferences its
        /// SectionBox, so objects can only be inserted after this has been assigned.
        /// </summary>
        protected Autodesk.Revit.DB.View3D m_oActiveView;

        /// <summary>
        /// Category name for elements that have no Revit category. GenerateU3DFile also places its
        /// group node after all the named categories.
        /// </summary>
        public static string GenericCategory = Resources.StrGenericCategory;
        /// <summary>
        /// Stands in for an empty type name in AddTypeNode, so the name counter never gets an empty
        /// key.
        /// </summary>
        public static string EMPTY_NAME = " ";

        public Revit3DCategorySet CategorySet
        {
            get { return m_oCategorySet; }
        }

        public ObjectCreationStrategy CreationStrategy
        {
            get { return m_eCreationStrategy; }
            set { m_eCreationStrategy = value; }
        }

        /// <summary>
        /// Reset runs before anything else so that the counters and the material map start empty.
        /// The settings flags are then copied into fields, and the static escaping switch of
        /// Revit3DObject is set.
        /// </summary>
        public Revit3DModel(Autodesk.Revit.UI.UIApplication uiRevitApp)
        {
            Autodesk.Revit.UI.UIApplication tmpVariable = uiRevitApp;

            Reset();
            m_oRevitApp = tmpVariable;
            // GenerateU3DFileStub invokes this event directly, so this subscription is what
            // connects it to GenerateU3DFile.
            GenerateU3DEvent += GenerateU3DFile;
            m_oTDSettings = new ThreeDSettings();
            m_oTDSettings.Load();
            m_bUseSectionBox = m_oTDSettings.UseSectionBox;
            m_bExportProperties = m_oTDSettings.ExportProperties;

            // EscapeCharacters is static, so this setting applies to every Revit3DObject, not only
            // to those created by this model. It follows the same RemoveCharacters flag that
            // EscapeXMLEntities checks.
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
        /// Produces a unique node name. The name is filtered first, the element ID is appended when
        /// UseRevitID is on, and repeats are then numbered through m_oNamesList. For example, with
        /// UseRevitID off, "Door" is returned as "Door", then "Door - 1", then "Door - 2". With
        /// UseRevitID on, the first count is 1, so a repeat is numbered from " - 2".
        /// </summary>
        public string GetName(string name, Autodesk.Revit.DB.Element element)
        {
            name = EscapeXMLEntities(name);
            // The element ID is added before the duplicate check, so under this setting names
            // normally differ per element and rarely need a number.
            if (element != null && m_oTDSettings != null && m_oTDSettings.UseRevitID)
            {
                name = name + Resources.StrID + element.Id.IntegerValue;
            }

            // A name seen before has its counter raised, and the counter becomes the suffix. The
            // suffixed result is returned but is not itself recorded in the dictionary.
            if (m_oNamesList.ContainsKey(name))
            {
                m_oNamesList[name]++;

                string rName = name + " - " + m_oNamesList[name];
                return rName;
            }

            // A first occurrence is stored with a starting count of 0 when Revit IDs are off.
            // Otherwise it is stored with 1, which also applies when no settings exist.
            int count = 1;
            if (m_oTDSettings != null && !m_oTDSettings.UseRevitID)
            {
                count = 0;
            }
            m_oNamesList.Add(name, count);
            return name;
        }

        /// <summary>
        /// Looks up a type node by type name plus category, the same key that AddTypeNode stores.
        /// It returns null when the map is missing or the key is absent, and callers use that null
        /// to decide whether to create the type node.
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

            KeyValuePair<string, U3DBlockModelNode> result = m_oTypeNodes[key];
            return result;
        }

        /// <summary>
        /// Creates the shared type node for a name and category pair and records it. Dictionary.Add
        /// throws on a repeated key, so callers check GetTypeNode first. The display name shares
        /// m_oNamesList with GetName, so type names and instance names count against the same
        /// counters.
        /// </summary>
        protected KeyValuePair<string, U3DBlockModelNode>? AddTypeNode(Revit3DObject revitObject)
        {
            if (m_oTypeNodes == null)
            {
                m_oTypeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
            }

            // The lookup key uses the raw name, before EMPTY_NAME is substituted, so that it
            // matches the key GetTypeNode builds.
            var idName = revitObject.Name + " - " + revitObject.Category;
            string revitName = string.Empty;
            // Collision check
            var name = revitObject.Name;
            // The display name falls back to a single space when the type name is null or empty.
            if (string.IsNullOrEmpty(name))
            {
                name = EMPTY_NAME;
            }
            // This numbering matches GetName, except that no character filter and no Revit ID are
            // applied here.
            if (m_oNamesList.ContainsKey(name))
            {
                m_oNamesList[name]++;
                revitName = name + " - " + m_oNamesList[name];
            }
            else
            {
                int count = 1;
                if (m_oTDSettings != null && !m_oTDSettings.UseRevitID)
                {
                    count = 0;
                }
                m_oNamesList.Add(name, count);
                revitName = name;
            }

            // The node name and its resource name are both the unique display name. The returned
            // Key is the name that instance nodes later use as their parent.
            U3DBlockModelNode fullNode = new U3DBlockModelNode(revitName, revitName);
            KeyValuePair<string, U3DBlockModelNode> kvPair = new KeyValuePair<string, U3DBlockModelNode>(revitName, fullNode);
            m_oTypeNodes.Add(idName, kvPair);
            return kvPair;
        }

        /// <summary>
        /// Writes one Revit3DObject into the file. An object with children becomes a type node plus
        /// a group node, and the method then recurses into each child with the group name as the
        /// parent. A leaf object has its meshes merged, transformed and clipped, and is then
        /// emitted as a model node with a material, a shader and a CLOD mesh. A null parent marks a
        /// top-level object: only top-level objects regenerate metadata here, and they are placed
        /// under their category and type.
        /// </summary>
        protected void Insert3DObject(U3DFile u3d, Revit3DObject obj, string parent)
        {
            // Remove unsupported characters
            if(parent != null)
            {
                // Applies the same character filter used on node names, so the parent reference
                // keeps the form of the node it points to.
                parent = EscapeXMLEntities(parent);
            }

            List<U3DExtTypes.U3DBaseFace> faceList =
                new List<U3DExtTypes.U3DBaseFace>();
            List<BBVector3> vertices = new List<BBVector3>();
            List<BBVector3> normals = new List<BBVector3>();

            //Main category is like "Walls" "Doors"
            //Type category is " - walltype" and the such
            string catName = parent;
            // For a top-level object, the group is the object's own category when CategorySet
            // knows it and GenericCategory otherwise. For example, a wall becomes "Walls", which
            // matches a group node that GenerateU3DFile created. Nested objects use the parent's
            // name instead.
            if (string.IsNullOrEmpty(parent))
            {
                catName = GenericCategory;
                if (CategorySet.CategoryExists(obj.Category))
                {
                    catName = obj.Category;
                }
            }

            // An object with children has no geometry of its own; only its descendants produce
            // meshes.
            if (obj.Children.Count != 0)
            {
                System.Nullable<KeyValuePair<string, U3DBlockModelNode>> tntt = default(System.Nullable<KeyValuePair<string, U3DBlockModelNode>>);
                string imguess = obj.Name;

                string revitTName = string.Empty;
                // Only the first object with a given name and category creates the type node, its
                // metadata and its palette entry. Later objects reuse the stored display name.
                tntt = GetTypeNode(obj);
                if (!tntt.HasValue)
                {
                    tntt = AddTypeNode(obj);
                    U3DBlockModelNode tt = tntt.Value.Value;
                    revitTName = tntt.Value.Key;

                    //Generate Metadata for exception types
                    if (string.IsNullOrEmpty(parent))
                    {
                        // Type metadata is built only at the top level. For nested objects,
                        // whatever m_sMetadata still holds is used instead.
                        GenerateMetadata(obj.RevitElement, true);
                    }
                    if (!string.IsNullOrEmpty(m_sMetadata))
                    {
                        string metaData = m_sMetadata;
                        U3DMetaData md = new U3DMetaData(metaData);
                        tt.AddMetaData(md);
                        // Clearing the buffer after use keeps the same metadata from being
                        // attached to a second node.
                        m_sMetadata = null;
                    }

                    // The type node sits under the category group, and instance nodes sit under
                    // the type node.
                    U3DParentNode tparentNode = new U3DParentNode(catName);
                    tt.SetParentNode(tparentNode);
                    u3d.NodePalette.Add(revitTName, tt);
                }
                else
                {
                    revitTName = tntt.Value.Key;
                }
                // The instance name is made unique through GetName. The group node hangs from the
                // type node's display name.
                string revitName = GetName(imguess, obj.RevitElement);
                U3DParentNode parentNode = new U3DParentNode(revitTName);
                U3DBlockGroupNode groupNode = new U3DBlockGroupNode(revitName, catName);
                groupNode.SetParentNode(parentNode);
                u3d.NodePalette.Add(revitName, groupNode);

                // Generate Metadata
                if (string.IsNullOrEmpty(parent))
                {
                    GenerateMetadata(obj.RevitElement, false);
                }
                if (!string.IsNullOrEmpty(m_sMetadata))
                {
                    string metaData = m_sMetadata;
                    U3DMetaData md = new U3DMetaData(metaData);
                    groupNode.AddMetaData(md);
                    m_sMetadata = null;
                }

                // Each child receives this group's unique name as its parent, so the children take
                // the nested path: catName becomes the group name, and no new type node or
                // metadata is generated for them.
                for (int i = 0; i < obj.Children.Count; i++)
                {
                    Insert3DObject(u3d, obj.Children[i], revitName);
                }
            }
            else
            {
                // All meshes of a leaf object are merged into one vertex list and one triangle
                // index list.
                BBMatrix44 mTransform = BBMatrix44.Identity;
                List<int> triangleIndices = new List<int>();
                foreach (Mesh mesh in obj.Meshes)
                {
                    if(mesh == null)
                    {
                        continue;
                    }

                    // Indices from each mesh are shifted by the number of vertices already
                    // collected. For example, if the first mesh has 4 vertices, vertex 0 of the
                    // second mesh becomes index 4.
                    int sizePos = vertices.Count();
                    foreach (XYZ pt in mesh.Vertices)
                    {
                        var vtx = new BBVector3(pt.X, pt.Y, pt.Z);
                        vertices.Add(vtx);
                    }

                    int count = mesh.NumTriangles;
                    for (int i = 0; i < count; i++)
                    {
                        MeshTriangle currentPts = mesh.get_Triangle(i);
                        triangleIndices.Add(((int)currentPts.get_Index(0)) + sizePos);
                        triangleIndices.Add(((int)currentPts.get_Index(1)) + sizePos);
                        triangleIndices.Add(((int)currentPts.get_Index(2)) + sizePos);
                    }
                }

                // The object's own matrix wins unless it is identity. In that case the instance
                // transform that Generate3DObjects last stored in m_oTransformMatrix is used.
                mTransform = obj.TransformMatrix;
                if (mTransform.IsIdentity())
                {
                    mTransform = m_oTransformMatrix;
                }

                BBVector3[] verticesArray = vertices.ToArray();
                // Transforms the vertices in place, and the call is skipped entirely when no
                // transform applies.
                if (!mTransform.IsIdentity())
                {
                   BBVector3.TransformCoordinate(ref verticesArray, ref mTransform);
                }

                //section box
                BoundingBoxXYZ oViewSecBox = m_oActiveView.SectionBox;
                // Clipping needs all four conditions to hold: the setting is on, the view has a
                // section box, the box is enabled, and there is at least one vertex.
                if (m_bUseSectionBox && oViewSecBox != null && oViewSecBox.Enabled && verticesArray != null && verticesArray.Length > 0)
                {
                    var thisTriangles = triangleIndices.ToArray();
                    // The box corners are moved into model coordinates using the box's own
                    // transform.
                    XYZ ptMinInStgWCS = TransformPoint(oViewSecBox.Min, oViewSecBox.Transform);
                    XYZ ptMaxInStgWCS = TransformPoint(oViewSecBox.Max, oViewSecBox.Transform);
                    BBVector3 ptMinBounding = BBVector3.Zero;
                    BBVector3 ptMaxBounding = BBVector3.Zero;
                    // Clipping happens only when the box transform is identity, because
                    // BBBoundingBox is axis-aligned. A rotated section box leaves the mesh
                    // unclipped.
                    if (oViewSecBox.Transform.IsIdentity)
                    {
                        ptMinBounding = new BBVector3(ptMinInStgWCS.X, ptMinInStgWCS.Y, ptMinInStgWCS.Z);
                        ptMaxBounding = new BBVector3(ptMaxInStgWCS.X, ptMaxInStgWCS.Y, ptMaxInStgWCS.Z);
                        BBBoundingBox bounding = new BBBoundingBox(ptMinBounding, ptMaxBounding);

                        MeshUtility.Intersect(bounding, ref verticesArray, ref thisTriangles);
                    }

                    // If clipping removed every vertex, the index list is emptied, so no faces are
                    // built and nothing is written for this object.
                    if (verticesArray != null && verticesArray.Length > 0)
                    {
                        triangleIndices = thisTriangles.ToList();
                    }
                    else
                    {
                        triangleIndices = new List<int>();
                    }
                }

                // Three indices make one triangle, and integer division drops any incomplete
                // trailing group.
                int triCount = 0;
                if(triangleIndices != null)
                {
                    triCount = triangleIndices.Count() / 3;
                }

                // jsize walks the index list in steps of three. Every corner uses normal index 0
                // and no texture coordinates.
                int jsize = 0;
                for (int i = 0; i < triCount; i++)
                {
                    var fi1 = new U3DExtTypes.U3DBaseCornerInfo[3];
                    fi1[0] = new U3DExtTypes.U3DBaseCornerInfo();
                    fi1[0].PositionIndex = (uint)triangleIndices.ElementAt(jsize);
                    fi1[0].NormalIndex = 0;
                    fi1[0].TextureCoordIndex = new uint[] { };

                    fi1[1] = new U3DExtTypes.U3DBaseCornerInfo();
                    fi1[1].PositionIndex = (uint)triangleIndices.ElementAt(jsize + 1);
                    fi1[1].NormalIndex = 0;
                    fi1[1].TextureCoordIndex = new uint[] { };

                    fi1[2] = new U3DExtTypes.U3DBaseCornerInfo();
                    fi1[2].PositionIndex = (uint)triangleIndices.ElementAt(jsize + 2);
                    fi1[2].NormalIndex = 0;
                    fi1[2].TextureCoordIndex = new uint[] { };
                    var nFace = new U3DExtTypes.U3DBaseFace(0, fi1);
                    faceList.Add(nFace);
                    jsize += 3;
                }

                int nFaceCount = faceList.Count;

                // Only objects that still have at least one face produce nodes and resources.
                // Objects without faces leave m_iObjCount unchanged.
                if (nFaceCount > 0)
                {
                    // Unify the parent to create a element
                    string imguess = obj.Name;
                    // A piece that still has a Parent is named after that parent plus the
                    // StrElement resource. All sibling pieces therefore share one base name, and
                    // GetName numbers them apart.
                    if(obj.Parent != null)
                    {
                        imguess = parent + Resources.StrElement;
                    }
                    string type = imguess;
                    U3DBlockModelNode node;
                    U3DParentNode parentNode;
                    // A nested leaf hangs directly from its parent's group node, which catName
                    // holds here.
                    if (parent != null)
                    {
                        if(string.IsNullOrEmpty(imguess))
                        {
                            imguess = GetName("-", obj.RevitElement);
                        }
                        else
                        {
                            imguess = GetName(imguess, obj.RevitElement);
                        }
                        type = imguess;

                        node = new U3DBlockModelNode(type, imguess);
                        parentNode = new U3DParentNode(catName);
                    }
                    else
                    {
                        // A top-level leaf goes through the same type node logic as the children
                        // branch, and the instance node then hangs from the type node.
                        string revitTName = string.Empty;
                        // Create "type" node and assign "imguess" to type node
                        System.Nullable<KeyValuePair<string, U3DBlockModelNode>> tntt = GetTypeNode(obj);
                        if (!tntt.HasValue)
                        {
                            tntt = AddTypeNode(obj);
                            U3DBlockModelNode tt = tntt.Value.Value;
                            revitTName = tntt.Value.Key;

                            //Generate Metadata for exception types
                            if (string.IsNullOrEmpty(parent))
                            {
                                GenerateMetadata(obj.RevitElement, true);
                            }

                            // Generate Metadata
                            if (!string.IsNullOrEmpty(m_sMetadata))
                            {
                                string metaData = m_sMetadata;
                                U3DMetaData md = new U3DMetaData(metaData);
                                tt.AddMetaData(md);
                                m_sMetadata = null;
                            }

                            U3DParentNode tparentNode = new U3DParentNode(catName);
                            tt.SetParentNode(tparentNode);
                            u3d.NodePalette.Add(revitTName, tt);
                        }
                        else
                        {
                            revitTName = tntt.Value.Key;
                        }

                        if (string.IsNullOrEmpty(imguess))
                        {
                            imguess = GetName("-", obj.RevitElement);
                        }
                        else
                        {
                            imguess = GetName(imguess, obj.RevitElement);
                        }
                        type = imguess;

                        node = new U3DBlockModelNode(type, imguess);
                        parentNode = new U3DParentNode(revitTName);
                    }

                    // Only top-level leaves regenerate instance metadata. Nested leaves use any
                    // text still left in the buffer.
                    if (string.IsNullOrEmpty(parent))
                    {
                        GenerateMetadata(obj.RevitElement, false);
                    }
                    // Generate Metadata
                    if (!string.IsNullOrEmpty(m_sMetadata))
                    {
                        string metaData = m_sMetadata;
                        U3DMetaData md = new U3DMetaData(metaData);
                        node.AddMetaData(md);
                        m_sMetadata = null;
                    }
                    node.SetParentNode(parentNode);
                    u3d.NodePalette.Add(type, node);

                    //Material for each revit element
                    U3DBlockMaterialResource material =
                        U3DBlockMaterialResource.GetDefault(null);
                    // The material name is unique per written object, because m_iObjCount
                    // increases after each object.
                    material.SetName("material_" + m_iObjCount);

                    // An object without a colour gets a fixed blue-green diffuse colour, and its
                    // opacity keeps the default of the material resource.
                    if (obj.ObjectColor == null)
                    {
                        material.DiffuseColor = new BBColor4(0.01f, 0.5f, 0.7f);
                    }
                    else
                    {
                        // Revit byte channels are scaled to the range 0 to 1. For example, 128
                        // becomes about 0.502.
                        float rf = (float)obj.ObjectColor.Red / (float)255.0;
                        float gf = (float)obj.ObjectColor.Green / (float)255.0;
                        float bf = (float)obj.ObjectColor.Blue / (float)255.0;
                        material.DiffuseColor = new BBColor4(rf, gf, bf);
                        // Revit transparency is a percentage, so a value of 30 gives an opacity of
                        // 0.7.
                        material.Opacity = 1f - obj.Transparency / 100f;
                    }

                    int index = 0;
                    string materialDescription =
                        material.DiffuseColor.Red + "-" +
                        material.DiffuseColor.Green + "-" +
                        material.DiffuseColor.Blue + "-" +
                        material.Opacity;

                    // The first object with a given colour and opacity registers its material and
                    // a new shader. Later objects with the same description reuse that shader
                    // index, and their own material_N is not added to the palette.
                    if (!m_oMatterialDescription.ContainsKey(materialDescription))
                    {
                        // The index is the palette count minus one, taken before the new material
                        // is added. For example, a palette holding one entry gives index 0, so the
                        // shader is "shader_0" and the shading ID is 1.
                        index = u3d.MaterialResourcePalette.Count - 1;
                        m_oMatterialDescription.Add(materialDescription, index);
                        // The material palette is keyed by the material's own name, and the shader
                        // refers to it by that name.
                        u3d.MaterialResourcePalette.Add(material.Name, material);

                        //<blockType name="lit_texture_shader">
                        U3DBlockLitTextureShader litTextureShader =
                            U3DBlockLitTextureShader.GetDefault(null);
                        litTextureShader.SetName("shader_" + index);
                        litTextureShader.SetMaterialName(material.Name);

                        u3d.LitTextureShaderResourcePalette.Add(litTextureShader.Name, litTextureShader);
                    }
                    else
                    {
                        index = m_oMatterialDescription[materialDescription];
                    }
                    // Each object gets its own modifier, named by the object counter, which points
                    // to the shared shader.
                    U3DBlockShadingModifier shaderModifier = new U3DBlockShadingModifier(
                        "shaderModifier_" + m_iObjCount, "shader_" + index);
                    node.ShadingModifier = shaderModifier;

                    U3DBlockCLODMesh pMesh = (U3DBlockCLODMesh)U3DBlockCLODMesh.GetDefault(null);
                    pMesh.SetName(type);

                    U3DExtTypes.U3DShadingDescription shadingDes = new U3DExtTypes.U3DShadingDescription();
                    // The shading ID is the shader index plus one, matching the palette positions
                    // computed above.
                    shadingDes.OriginalShadingID = (uint)(index + 1);
                    pMesh.AddShadingDescription(shadingDes);

                    // The possibly clipped vertices are copied into a new positions array for the
                    // mesh.
                    int size = verticesArray.Length;
                    BBVector3[] positions = new BBVector3[size];
                    for (int i = 0; i < size; i++)
                    {
                        positions[i] = new BBVector3(verticesArray[i].X, verticesArray[i].Y, verticesArray[i].Z);
                    }

                    // The mesh is given positions and faces, with no normals and empty diffuse,
                    // specular and texture coordinate arrays.
                    pMesh.CLODMeshBaseContinuation = new U3DBlockCLODMeshContinuation(
                        pMesh, imguess, positions, null, faceList.ToArray(), new BBColor4[] { }, new BBColor4[] { },
                        new U3DExtTypes.U3DTextureCoord[] { });

                    // The model resource is keyed by the same unique name as its node and its
                    // mesh.
                    u3d.ModelResourcePalette.Add(imguess, pMesh);
                    m_iObjCount++;
                }
            }
        }

        /// <summary>
        /// Maps a point through a Revit transform as x times BasisX plus y times BasisY plus z
        /// times BasisZ plus Origin. For example, with identity bases and an origin of (10,0,0),
        /// the point (1,2,3) becomes (11,2,3).
        /// </summary>
        public static XYZ TransformPoint(XYZ point, Transform transform)
        {
            double dX = point.X;
            double dY = point.Y;
            double dZ = point.Z;

            XYZ transformX = transform.get_Basis(0);
            XYZ transformY = transform.get_Basis(1);
            XYZ transformZ = transform.get_Basis(2);
            XYZ origin = transform.Origin;

            double x = dX * transformX.X + dY * transformY.X + dZ * transformZ.X + origin.X;
            double y = dX * transformX.Y + dY * transformY.Y + dZ * transformZ.Y + origin.Y;
            double z = dX * transformX.Z + dY * transformY.Z + dZ * transformZ.Z + origin.Z;

            return new XYZ(x, y, z);
        }

        internal delegate bool GenerateU3DDelegate(string outputFileName, int postprocessing);

        internal event GenerateU3DDelegate GenerateU3DEvent;

        /// <summary>
        /// Sets the callback first, because generation reads it. The run is then marshalled onto
        /// the form's UI thread with Invoke, which blocks until generation finishes, and the
        /// method returns the generation result.
        /// </summary>
        public bool GenerateU3DFileStub(string fileName, int postprocessing, Form pCallback)
        {
            m_oCallback = (IProgressCallback)pCallback;

            bool result = false;
            // The anonymous method assigns the captured local result, and the return below reads
            // it after Invoke has come back.
            pCallback.Invoke((MethodInvoker)delegate
            {
                result = GenerateU3DEvent(fileName, postprocessing);
            });

            return result;
        }

        /// <summary>
        /// Runs the whole export. It returns false when the active view is not a 3D view or when
        /// either progress loop is cancelled. It returns the PDF step's result when postprocessing
        /// is 1, and true otherwise, including after a caught CreateU3DException.
        /// </summary>
        public bool GenerateU3DFile(string fileName, int postprocessing)
        {
            // reset the active view pointer
            m_oActiveView = null;
            Autodesk.Revit.UI.UIDocument uiDoc = m_oRevitApp.ActiveUIDocument;
            var views = new FilteredElementCollector(uiDoc.Document);
            views.OfClass(typeof(Autodesk.Revit.DB.View3D));
            var elems = views.ToElements();

            // The cast with "as" yields null for views that are not 3D, and the export stops
            // before anything is written.
            var oCurView = uiDoc.Document.ActiveView as Autodesk.Revit.DB.View3D;
            if(oCurView == null)
            {
                return false;
            }
            else
            {
                m_oActiveView = oCurView;
            }

            // Builds the camera from the active view's eye position, view direction and up
            // direction.
            m_oCameraToWorld = BBMatrix44.Identity;
            BBVector3 viewPoint = new BBVector3(m_oActiveView.Origin.X,
                m_oActiveView.Origin.Y, m_oActiveView.Origin.Z);

            BBVector3 viewDirection = new BBVector3(m_oActiveView.ViewDirection.X,
                m_oActiveView.ViewDirection.Y, m_oActiveView.ViewDirection.Z);

            // Get Revit camera settings
            var parameter = m_oActiveView.get_Parameter("Section Box");
            // If the view has a parameter found under the name "Section Box", it is set to 1
            // before the section box is read.
            if (parameter != null)
            {
                parameter.Set(1);
            }
            var secbox = m_oActiveView.SectionBox;
            Transform invertedTransform = secbox.Transform;
            var targetVector = invertedTransform.Origin;
            // The camera distance is taken from the section box transform's origin to the eye
            // position.
            float viewLength = (float)targetVector.DistanceTo(m_oActiveView.EyePosition);
            BBVector3 detinationPosition = new BBVector3(m_oActiveView.EyePosition.X,
                m_oActiveView.EyePosition.Y, m_oActiveView.EyePosition.Z);

            // For example, with the eye at (0,0,10), a view direction of (0,0,1) and a distance of
            // 5, the camera sits at (0,0,15) and its target is (0,0,9).
            BBVector3 cameraTarget = detinationPosition - viewDirection;
            BBVector3 cameraPosition = detinationPosition + viewDirection *
                viewLength;

            BBVector3 cameraUpVector = new BBVector3(m_oActiveView.UpDirection.X,
                m_oActiveView.UpDirection.Y, m_oActiveView.UpDirection.Z);

            BBMatrix44 rotationMatrix = BBMatrix44.RotationYawPitchRoll(Math.PI,
                0, 0);

            // The left-handed look-at matrix maps world coordinates to camera coordinates. It is
            // rotated half a turn about yaw and then inverted, and the result is the
            // camera-to-world matrix placed on the view node's root parent.
            m_oCameraToWorld = BBMatrix44.LookAtLH(cameraPosition, cameraTarget,
                cameraUpVector);
            m_oCameraToWorld *= rotationMatrix;
            m_oCameraToWorld.Invert();

            var selectView = new FilteredElementCollector(uiDoc.Document, uiDoc.Document.ActiveView.Id);

            var coll = new FilteredElementCollector(uiDoc.Document);

            // Collects every non-type element in the document, not only the elements visible in
            // the active view.
            ICollection<Element> lstElems = coll
                .WhereElementIsNotElementType()
                .ToElements();

            try
            {
                U3DFile result = new U3DFile();

                // generate categoryset firstly.
                bool bContinue = GenerateCategoriesFromElements(lstElems);
                if (!bContinue)
                {
                    return false;
                }

                // generate category node
                if (CategorySet != null)
                {
                    bool existUnnamed = false;
                    List<string> sortedKeys = new List<string>();
                    // The keys are copied and sorted with a culture-sensitive comparison, so the
                    // category group nodes are added in alphabetical order.
                    foreach (string key in CategorySet.Categories.Keys)
                    {
                        sortedKeys.Add(key);
                    }

                    // sort categorys in alphabetical order
                    sortedKeys.Sort((x,y) => String.Compare(x, y));

                    foreach (string key in sortedKeys)
                    {
                        Revit3DCategory pCategory = CategorySet.Categories[key];
                        // The generic category is held back here and added after the loop, so it
                        // always comes last in the node palette.
                        if (pCategory.Name == GenericCategory)
                        {
                            existUnnamed = true;
                        }
                        else
                        {
                            U3DBlockGroupNode groupNode = new U3DBlockGroupNode(pCategory.Name);
                            result.NodePalette.Add(pCategory.Name, groupNode);
                        }
                    }

                    if (existUnnamed)
                    {
                        U3DBlockGroupNode groupNode = new U3DBlockGroupNode(GenericCategory);
                        result.NodePalette.Add(GenericCategory, groupNode);
                    }
                }

                // Create view node
                string viewNodeName = "Default";
                // The view node "Default" uses the camera named "camera_revit". Its parent is a
                // root node with an empty name that carries the camera-to-world matrix.
                U3DBlockViewNode viewNode = new U3DBlockViewNode(viewNodeName, "camera_revit");
                U3DExtTypes.U3DParentNode rootNode = new U3DExtTypes.U3DParentNode("");
                rootNode.Matrix = m_oCameraToWorld;
                viewNode.SetParentNode(rootNode);
                result.ViewNodePalette.Add(viewNodeName, viewNode);

                // Reserves the view node's name so that no model node can take it. An element
                // named "Default" therefore becomes "Default - 1".
                m_oNamesList.Add(viewNodeName, 0);

                // Create Objects
                bContinue = Generate3DObjects(result, lstElems);
                if (!bContinue)
                {
                    return false;
                }

                ((FormProgress)m_oCallback).SetText(Resources.StrSaveU3DFile);
                ((FormProgress)m_oCallback).Text = BrandManager.ProductNameShort;
                // DoEvents lets the progress form repaint before the file write, which blocks.
                Application.DoEvents();
                result.WriteToFile(fileName);

                // A value of 2 puts a clipboard data object wrapping the file name on the
                // clipboard. The true argument asks Windows Forms to keep the data there after the
                // application exits.
                if (postprocessing == 2)
                {
                    ((FormProgress)m_oCallback).Text = Resources.StrSaveToClipboard;
                    Application.DoEvents();
                    DataObject obj = new DataObject("Mirilix.Utilities.Redline.U3DClipboardData",
                        new U3DClipboardUtil.U3DClipboardData(fileName));

                    Clipboard.SetDataObject(obj, true);
                }
                else if (postprocessing == 1)
                {
                    ((FormProgress)m_oCallback).Text = Resources.StrSavePDFFile;
                    Application.DoEvents();

                    // The PDF path is the U3D path without its extension. For example,
                    // "out\model.u3d" becomes "out\model".
                    String outputPDFFileName = Path.GetDirectoryName(fileName)
                                    + @"\"
                                    + Path.GetFileNameWithoutExtension(fileName);

                    bool bGeneratePDF = GeneratePDFFromU3D(outputPDFFileName,
                                              fileName);

                    try
                    {
                        // The intermediate U3D file is removed after the PDF step. A failed delete
                        // is ignored, and the method still returns the PDF result.
                        File.Delete(fileName);
                    }
                    catch (Exception)
                    {
                    }

                    return bGeneratePDF;
                }

                // Forces a collection after the write, which releases the large mesh data held by
                // the file object.
                System.GC.Collect();
            }
            catch (CreateU3DException ex)
            {
                // Only a result of -1 is passed to the progress form, as 1. Other
                // CreateU3DException results are dropped, and the method falls through to return
                // true. Other exception types are not caught here.
                if (ex.Result == -1)
                {
                    ((FormProgress)m_oCallback).Result = 1;
                }
            }
            return true;
        }

        public bool GeneratePDFFromU3D(String outputPDFFileName, String inputU3DFileName)
        {
            return true;
        }

        /// <summary>
        /// Rebuilds the category set from every element, using GenericCategory when an element has
        /// no category. It returns false, with the form's Result set to 2, if the user cancels.
        /// Otherwise it returns true.
        /// </summary>
        protected bool GenerateCategoriesFromElements(ICollection<Element> elements)
        {
            m_oCategorySet = new Revit3DCategorySet();
            int i = 0;
            int count = elements.Count;
            if (m_oCallback != null)
            {
                ((FormProgress)m_oCallback).Text = Resources.StrGenerateCategoriesProgress;
                ((FormProgress)m_oCallback).EnableTimer = false;
                m_oCallback.Begin(0, count);
                Application.DoEvents();
            }

            foreach (var element in elements)
            {
                if (m_oCallback != null)
                {
                    // Cancellation is checked before each element. DoEvents is what allows clicks
                    // on the form to update its DialogResult during the loop.
                    if(((FormProgress)m_oCallback).DialogResult == DialogResult.Cancel)
                    {
                        ((FormProgress)m_oCallback).Result = 2;
                        return false;
                    }

                    // Increment our progress bar, then update the message.
                    i = i + 1;
                    string detailText =
                        String.Format(Resources.StrProcessingElement2, i, count);
                    m_oCallback.SetText(detailText);
                    m_oCallback.StepTo(i);
                    Application.DoEvents();
                }

                // An element with a null Category is counted under the generic name, the same
                // fallback the Add3DObject overloads use.
                string category = GenericCategory;
                if (element.Category != null)
                {
                    category = element.Category.Name;
                }
                m_oCategorySet.AddCategory(category);
            }

            return true;
        }

        /// <summary>
        /// Packs a Revit transform into a matrix with the basis vectors as its first three rows and
        /// the origin as its fourth. A row vector multiplied by this matrix gives the same result
        /// as TransformPoint.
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
        /// When RemoveCharacters is on, removes every character outside U+0020 to U+007F, which
        /// also strips control characters and all non-ASCII letters. For example, "Wand Ü 1"
        /// becomes "Wand  1". When the setting is off, the input is returned unchanged.
        /// </summary>
        protected string EscapeXMLEntities(string inputString)
        {
            if (m_oTDSettings == null || !m_oTDSettings.RemoveCharacters)
            {
                return inputString;
            }

            // This is to remove non-ascii characters from the string
            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, @"[^\u0020-\u007F]", "");

            return inputString;
        }

        /// <summary>
        /// Holds the metadata passed between steps: GenerateMetadata fills it, and Insert3DObject
        /// attaches it to a node and then sets it to null. An empty or null value means there is no
        /// metadata.
        /// </summary>
        protected string m_sMetadata;
        /// <summary>
        /// Writes an XML fragment of the form namespace, then item elements with name and value
        /// attributes. When type is false, it writes the element's instance parameters plus an
        /// element ID item. When type is true, it writes the parameters of the element's type. The
        /// text is stored only if at least one item was written, and any exception leaves the
        /// buffer empty.
        /// </summary>
        protected void GenerateMetadata(Autodesk.Revit.DB.Element element, bool type = false)
        {
            // Clearing the buffer first means that an early return or a failure never leaves the
            // previous element's metadata in place.
            m_sMetadata = string.Empty;
            if (!m_bExportProperties || element == null)
            {
                return;
            }

            try
            {
                using (System.IO.StringWriter writer = new System.IO.StringWriter())
                {
                    int parameterCount = 0;
                    System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                    // Without the XML declaration, the fragment can be embedded directly as U3D
                    // metadata.
                    settings.OmitXmlDeclaration = true;
                    using (System.Xml.XmlWriter textWriter =
                        System.Xml.XmlWriter.Create(writer, settings))
                    {
                        textWriter.WriteStartElement("namespace");
                        textWriter.WriteAttributeString("name",
                            "Mirilix Revit PDF Plugin");
                        if (!type)
                        {
                            string propertyName = string.Empty;
                            string propertyValue = string.Empty;

                            var parameterSet = element.Parameters;
                            if (parameterSet != null)
                            {
                                foreach (Autodesk.Revit.DB.Parameter parameter in parameterSet)
                                {
                                    propertyName = parameter.Definition.Name;
                                    if (!string.IsNullOrEmpty(propertyName))
                                    {
                                        propertyValue = string.Empty;
                                        // An ElementId parameter is shown as the referenced
                                        // element's name. If that element is not found, the value
                                        // is empty.
                                        if (parameter.StorageType == Autodesk.Revit.DB.StorageType.ElementId)
                                        {
                                            var tempElement = element.Document.get_Element(parameter.AsElementId());
                                            if (tempElement != null)
                                            {
                                                propertyValue = tempElement.Name;
                                            }
                                        }
                                        else
                                        {
                                            // The unit-formatted display string is preferred, and
                                            // the raw string value is used when the formatted
                                            // string is empty.
                                            propertyValue = parameter.AsValueString();
                                            if (string.IsNullOrEmpty(propertyValue))
                                            {
                                                propertyValue = parameter.AsString();
                                            }
                                        }

                                        if (propertyValue == null)
                                        {
                                            propertyValue = string.Empty;
                                        }
                                        textWriter.WriteStartElement("item");
                                        textWriter.WriteAttributeString("name",
                                            EscapeXMLEntities(propertyName));
                                        textWriter.WriteAttributeString("value",
                                            EscapeXMLEntities(propertyValue));
                                        textWriter.WriteEndElement();
                                        parameterCount++;
                                    }
                                }
                            }

                            // The element ID item is appended after the parameters, and any
                            // failure while writing it simply skips it.
                            try
                            {
                                propertyName = Resources.StrElementID;
                                int elementID = element.Id.IntegerValue;
                                propertyValue = elementID.ToString();
                                textWriter.WriteStartElement("item");
                                textWriter.WriteAttributeString("name",
                                    EscapeXMLEntities(propertyName));
                                textWriter.WriteAttributeString("value",
                                    EscapeXMLEntities(propertyValue));
                                textWriter.WriteEndElement();
                                parameterCount++;
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            // In the type branch, integer and double parameters are written with
                            // ToString on the raw value, so doubles appear in Revit's internal
                            // units without the formatting that AsValueString would add.
                            var typeId = element.GetTypeId();
                            var familyType = element.Document.get_Element(typeId) as ElementType;
                            if (familyType != null && familyType.Parameters != null)
                            {
                                foreach (Autodesk.Revit.DB.Parameter parameter in familyType.Parameters)
                                {
                                    string propertyName = parameter.Definition.Name;
                                    if (!string.IsNullOrEmpty(propertyName))
                                    {
                                        string propertyValue = string.Empty;
                                        if (parameter.StorageType == Autodesk.Revit.DB.StorageType.ElementId)
                                        {
                                            var tempElement = element.Document.get_Element(parameter.AsElementId());
                                            if (tempElement != null)
                                            {
                                                propertyValue = tempElement.Name;
                                            }
                                        }
                                        else if (parameter.StorageType == Autodesk.Revit.DB.StorageType.Integer)
                                        {
                                            try
                                            {
                                                propertyValue = parameter.AsInteger().ToString();
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else if (parameter.StorageType == Autodesk.Revit.DB.StorageType.Double)
                                        {
                                            try
                                            {
                                                propertyValue = parameter.AsDouble().ToString();
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else
                                        {
                                            propertyValue = parameter.AsValueString();
                                            if (string.IsNullOrEmpty(propertyValue))
                                            {
                                                propertyValue = parameter.AsString();
                                            }
                                        }

                                        if (propertyValue == null)
                                        {
                                            propertyValue = string.Empty;
                                        }
                                        textWriter.WriteStartElement("item");
                                        textWriter.WriteAttributeString("name",
                                            EscapeXMLEntities(propertyName));
                                        textWriter.WriteAttributeString("value",
                                            EscapeXMLEntities(propertyValue));
                                        textWriter.WriteEndElement();
                                        parameterCount++;
                                    }
                                }
                            }
                        }
                        textWriter.WriteEndElement();
                    }

                    // A type with no named parameters therefore yields no metadata, because this
                    // branch adds no element ID item.
                    if (parameterCount > 0)
                    {
                        m_sMetadata = writer.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Converts each element's geometry into Revit3DObjects and inserts them. A
        /// GeometryInstance is followed into its symbol geometry and one further nested level of
        /// instances, and its pieces are collected under a single parent. A mesh or solid at the
        /// top level is inserted directly. A failing element is logged and skipped, and the method
        /// returns false only on cancellation.
        /// </summary>
        protected bool Generate3DObjects(U3DFile u3d, ICollection<Element> elements)
        {
            int i = 0;
            int count = elements.Count;
            if (m_oCallback != null)
            {
                ((FormProgress)m_oCallback).Text = Resources.StrU3DProgress;
                ((FormProgress)m_oCallback).EnableTimer = false;
                m_oCallback.Begin(0, count);
                Application.DoEvents();
            }

            foreach (var element in elements)
            {
                if (element != null)
                {
                    try
                    {
                        PushbuttonPub.log.Debug("Generate3DObjects", "Processing element : " + element.Name);
                        // Fills the buffer with instance metadata. Top-level inserts regenerate it
                        // themselves, so this text matters mainly to objects that do not.
                        GenerateMetadata(element);
                        // The counter advances only inside the progress block, so this periodic
                        // collection runs only when a callback exists. It runs at the start of the
                        // 1001st, 2001st and later elements.
                        if (i > 0 && i % 1000 == 0)
                        {
                            System.GC.Collect();
                        }

                        if (m_oCallback != null)
                        {
                            if (((FormProgress)m_oCallback).DialogResult == DialogResult.Cancel)
                            {
                                ((FormProgress)m_oCallback).Result = 2;
                                return false;
                            }

                            // Increment our progress bar, then update the
                            // message.
                            i = i + 1;
                            string detailText = String.Format(
                                Resources.StrProcessingElement, i, count, m_iObjCount);
                            m_oCallback.SetText(detailText);
                            m_oCallback.StepTo(i);
                            Application.DoEvents();
                        }

                        // Setting View on the options asks Revit for the element's geometry as it
                        // appears in the active view.
                        Autodesk.Revit.DB.Options oOption = new Options();
                        oOption.View = m_oActiveView;
                        GeometryElement elementGeometry = element.get_Geometry(oOption);
                        if (elementGeometry == null)
                        {
                            continue;
                        }

                        foreach (GeometryObject geoObject in elementGeometry.Objects)
                        {
                            // The fallback transform is reset for each top-level geometry object,
                            // so one instance's placement does not carry over to a mesh or solid
                            // that follows it.
                            m_oTransformMatrix = BBMatrix44.Identity;
                            // if it is a geometry instance, get the symbol geometry and
                            // add get the meshes
                            if (geoObject is GeometryInstance)
                            {
                                GeometryElement sElementG =
                                    ((GeometryInstance)geoObject).SymbolGeometry;
                                if (sElementG != null)
                                {
                                    Transform sTransform = ((GeometryInstance)geoObject).Transform;

                                    // Direct meshes and solids of this instance are given an
                                    // identity matrix, so Insert3DObject applies this stored
                                    // instance transform to them.
                                    m_oTransformMatrix = GetTransformationMatrix(sTransform);

                                    // Accumulates the pieces of one instance. The Solid overload
                                    // creates the parent on its first call, while the Mesh
                                    // overload appends only when a parent exists and otherwise
                                    // inserts its piece immediately. Under the OneObject strategy
                                    // the Solid overload returns null, which resets this variable.
                                    Revit3DObject parentObject = null;
                                    foreach (GeometryObject sObj in sElementG.Objects)
                                    {
                                        if (sObj is Mesh)
                                        {
                                            parentObject = Add3DObject(
                                                element, (Mesh)sObj, u3d, geoObject, parentObject);
                                        }
                                        else if (sObj is GeometryInstance)
                                        {
                                            // A nested instance's own matrix is multiplied by the
                                            // outer instance matrix. The combined matrix is passed
                                            // explicitly, so these pieces do not rely on the field
                                            // fallback.
                                            Transform ssTransform = ((GeometryInstance)sObj).Transform;
                                            var ssTransformMatrix = GetTransformationMatrix(ssTransform);
                                            ssTransformMatrix *= m_oTransformMatrix;
                                            GeometryElement ssElement = ((GeometryInstance)sObj).SymbolGeometry;
                                            if (ssElement != null)
                                            {
                                                foreach (GeometryObject ssObject in ssElement.Objects)
                                                {
                                                    if (ssObject is Mesh)
                                                    {
                                                        parentObject = Add3DObject(
                                                            element, (Mesh)ssObject, u3d, sObj, parentObject,
                                                            ssTransformMatrix);
                                                    }
                                                    else if (ssObject is Solid)
                                                    {
                                                        parentObject = Add3DObject(
                                                            element, (Solid)ssObject, u3d, sObj, parentObject,
                                                            ssTransformMatrix);
                                                    }
                                                }
                                            }
                                        }
                                        else if (sObj is Solid)
                                        {
                                            parentObject = Add3DObject(
                                                element, (Solid)sObj, u3d, geoObject, parentObject);
                                        }
                                    }

                                    // With two or more pieces, the parent is inserted as a group
                                    // node above them.
                                    if (parentObject != null && parentObject.Children.Count > 1)
                                    {
                                        Insert3DObject(u3d, parentObject, null);
                                    }
                                    // Unify the object as solid, otherwise it would break the property
                                    else if (parentObject != null &&
                                        parentObject.Children.Count == 1)
                                    {
                                        // Clearing Parent sends the single piece through
                                        // Insert3DObject's top-level path, so it is named after
                                        // the element and gets a type node rather than the
                                        // parent-plus-StrElement name.
                                        parentObject.Children[0].Parent = null;
                                        Insert3DObject(u3d, parentObject.Children[0], null);
                                    }
                                }
                            }
                            else if (geoObject is Mesh)
                            {
                                // With no parent, the mesh is inserted at once. Its identity
                                // matrix falls back to m_oTransformMatrix, which was reset to
                                // identity for this object.
                                Add3DObject(element, (Mesh)geoObject, u3d, geoObject, null);
                            }
                            else if (geoObject is Solid)
                            {
                                // The shortest overload passes no parent geometry, so no parent is
                                // created and the solid's object is inserted directly.
                                Add3DObject(element, geoObject, u3d);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors are logged for the individual element, and the loop moves on to
                        // the next one.
                        PushbuttonPub.log.Err("Generate3DObjects failed", null, e);
                    }
                }
            }

            PushbuttonPub.log.Debug("Generate3DObjects", "Done processing elements.");

            return true;
        }
        /// <summary>
        /// Resets the object counter, the material map and the category set. The name counters and
        /// the type nodes are left untouched.
        /// </summary>
        protected void Reset()
        {
            m_iObjCount = 0;
            m_oMatterialDescription = new Dictionary<string, int>();
            m_oCategorySet = new Revit3DCategorySet();
        }

        protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject)
        {
            return Add3DObject(element, geoObject, null);
        }

        /// <summary>
        /// A face's own material takes precedence over the material of the element's category. If
        /// neither exists, the method returns null, which callers treat as grey.
        /// </summary>
        protected Autodesk.Revit.DB.Material GetMaterial(Element element, Face face)
        {
            if (face.MaterialElement != null)
            {
                return face.MaterialElement;
            }
            else if (element != null && element.Category != null)
            {
                return element.Category.Material;
            }

            return null;
        }

        /// <summary>
        /// Meshes carry no face material here, so only the category material is considered.
        /// </summary>
        protected Autodesk.Revit.DB.Material GetMaterial(Element element, Mesh mesh)
        {
            if (element != null && element.Category != null)
            {
                return element.Category.Material;
            }

            return null;
        }

        protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject, U3DFile u3d)
        {
            return Add3DObject(element, geoObject, u3d, null, null);
        }
        
        protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject,
            U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            BBMatrix44 transformationMatrix = BBMatrix44.Identity;
            return Add3DObject(element, geoObject, u3d, parentGeoObject,
                parentObject, transformationMatrix);
        }

        /// <summary>
        /// Builds objects from a Solid, and returns null for any other geometry. OneObject makes
        /// one object from all faces and inserts it. SplitObjectOnMaterial groups the faces by
        /// colour into a child, adding grandchildren when there is more than one colour, and
        /// attaches the child to the parent or inserts it. The return value is the parent to keep
        /// accumulating on, which can be null.
        /// </summary>
        protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject,
            U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject,
            BBMatrix44 transformationMatrix)
        {
            var solid = geoObject as Solid;
            if (solid == null)
            {
                return null;
            }

            string category = Revit3DModel.GenericCategory;
            if (element.Category != null)
            {
                category = element.Category.Name;
            }

            string name = element.Name;
            string newName = name;
            // Create element for solids
            if (CreationStrategy == ObjectCreationStrategy.OneObject)
            {
                // Every face is triangulated into the same object, so the whole solid becomes a
                // single mesh group with one colour.
                Revit3DObject child = new Revit3DObject(newName, category,
                    element);
                child.TransformMatrix = transformationMatrix;
                foreach (Face face in solid.Faces)
                {
                    var mesh = face.Triangulate();
                    child.Meshes.Add(mesh);
                    // The first face that has a material sets the object's colour, transparency
                    // and material. Materials on later faces are ignored.
                    if (child.ObjectMaterial == null)
                    {
                        var faceMaterial = GetMaterial(element, face);
                        if (faceMaterial != null)
                        {
                            child.ObjectColor = faceMaterial.Color;
                            child.Transparency = faceMaterial.Transparency;
                            child.ObjectMaterial = faceMaterial;
                        }
                    }
                }

                if (child.ObjectMaterial == null)
                {
                    child.ObjectColor = new Autodesk.Revit.DB.Color(128, 128, 128);
                }

                if (u3d != null)
                {
                    Insert3DObject(u3d, child, null);
                }
                // Returning null makes the caller's accumulated parent start over, because this
                // strategy has already inserted the object.
                return null;
            }
            // Create element for faces with the same material
            else if (CreationStrategy == ObjectCreationStrategy.SplitObjectOnMaterial)
            {
                // A parent is created only for pieces of an instance (when parent geometry is
                // passed) and only when none exists yet.
                if (parentObject == null && parentGeoObject != null)
                {
                    parentObject = new Revit3DObject(newName, category,
                        element);
                }

                Revit3DObject child = new Revit3DObject(newName, category,
                    element);
                child.TransformMatrix = transformationMatrix;
                Dictionary<string, List<Face>> faceContainer =
                    new Dictionary<string, List<Face>>();
                foreach (Face face in solid.Faces)
                {
                    var material = GetMaterial(element, face);
                    string key = string.Empty;
                    if (material != null)
                    {
                        // The key is built in red-blue-green order, for example "200-30-10" for
                        // red 200, green 10 and blue 30. Faces whose materials share a colour are
                        // grouped together even if their transparency differs, and faces with no
                        // material share the empty key.
                        key = material.Color.Red + "-" + material.Color.Blue + "-" +
                            material.Color.Green;
                    }

                    if (!faceContainer.ContainsKey(key))
                    {
                        faceContainer[key] = new List<Face>();
                    }

                    List<Face> faces = null;
                    faces = faceContainer[key];
                    faces.Add(face);
                }

                int keyCount = faceContainer.Keys.Count;
                // A solid with no faces adds no child and returns the parent unchanged.
                if (keyCount == 0)
                {
                    return parentObject;
                }

                // With a single colour, all faces go into the child itself. The colour comes from
                // the first face's material, and the empty key falls back to grey.
                if (keyCount == 1)
                {
                    string key = faceContainer.Keys.First();
                    List<Face> faces = faceContainer[key];
                    foreach (var face in faces)
                    {
                        var mesh = face.Triangulate();
                        child.Meshes.Add(mesh);
                    }

                    if (child.Meshes.Count == 0)
                    {
                        return parentObject;
                    }

                    var material = GetMaterial(element, faces[0]);
                    if (key != string.Empty)
                    {
                        child.ObjectColor = material.Color;
                        child.Transparency = material.Transparency;
                        child.ObjectMaterial = material;
                    }
                    else
                    {
                        child.ObjectColor = new Autodesk.Revit.DB.Color(128, 128, 128);
                    }
                }
                else if (keyCount > 1)
                {
                    // With several colours, the child holds no meshes and gets one grandchild per
                    // colour, named after that group's first material. Insert3DObject therefore
                    // takes its children branch. The grandchildren have no Parent set, so each
                    // keeps its material name.
                    foreach (var key in faceContainer.Keys)
                    {
                        string childName = string.Empty;
                        List<Face> faces = faceContainer[key];

                        var material = GetMaterial(element, faces[0]);
                        if (material != null)
                        {
                            childName = material.Name;
                        }

                        Revit3DObject grandChild = new Revit3DObject(childName, category,
                            element);
                        if (key != string.Empty)
                        {
                            if (material != null)
                            {
                                grandChild.ObjectColor = material.Color;
                                grandChild.Transparency = material.Transparency;
                                grandChild.ObjectMaterial = material;
                            }
                            else
                            {
                                grandChild.ObjectColor = new Autodesk.Revit.DB.Color(128, 128, 128);
                            }
                        }
                        else
                        {
                            grandChild.ObjectColor = new Autodesk.Revit.DB.Color(128, 128, 128);
                        }

                        foreach (var face in faces)
                        {
                            var mesh = face.Triangulate();
                            grandChild.Meshes.Add(mesh);
                        }

                        // Grandchildren without meshes are left out of the child.
                        if (grandChild.Meshes.Count != 0)
                        {
                            child.Children.Add(grandChild);
                        }
                    }
                }

                // Under a parent, the child is linked both ways and the parent is returned for
                // further pieces. Without a parent, the child is inserted immediately when a file
                // is given.
                if (parentObject != null)
                {
                    parentObject.Children.Add(child);
                    child.Parent = parentObject;
                    return parentObject;
                }
                else if (u3d != null)
                {
                    Insert3DObject(u3d, child, null);
                    return parentObject;
                }
                return parentObject;
            }
            // Reached only for creation strategies other than the two handled above, and the
            // parent is returned unchanged.
            return parentObject;
        }

        protected Revit3DObject Add3DObject(Element element, Mesh mesh, U3DFile u3d,
            GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            BBMatrix44 transformationMatrix = BBMatrix44.Identity;
            return Add3DObject(element, mesh, u3d, parentGeoObject, parentObject,
                transformationMatrix);
        }

        /// <summary>
        /// Each mesh becomes its own object, coloured from the category material or grey. It is
        /// then linked to the parent or inserted, following the same rules as the Solid overload.
        /// </summary>
        protected Revit3DObject Add3DObject(Element element, Mesh mesh,
            U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject,
            BBMatrix44 transformationMatrix)
        {
            string category = Revit3DModel.GenericCategory;
            if (element.Category != null)
            {
                category = element.Category.Name;
            }

            string name = element.Name;
            string newName = name;
            
            Revit3DObject child = new Revit3DObject(newName, category, element);
            child.TransformMatrix = transformationMatrix;
            child.Meshes.Add(mesh);
            // This resolves through the mesh overload of GetMaterial, so only the element's
            // category material applies.
            var material = GetMaterial(element, mesh);
            if (material != null)
            {
                child.ObjectColor = material.Color;
                child.Transparency = material.Transparency;
                child.ObjectMaterial = material;
            }
            else
            {
                 child.ObjectColor = new Autodesk.Revit.DB.Color(128, 128, 128);
            }

            if (parentObject != null)
            {
                parentObject.Children.Add(child);
                child.Parent = parentObject;
                return parentObject;
            }
            else if (u3d != null)
            {
                Insert3DObject(u3d, child, null);
                return parentObject;
            }
            return parentObject;
        }
    }
}
