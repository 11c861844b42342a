/*
 * Turns the active Revit 3D view into a U3D scene and writes it to disk, then can copy the file to
 * the clipboard or embed it in a new PDF page. GenerateU3DFileStub hands the run to a progress
 * form, which raises GenerateU3DEvent and so calls GenerateU3DFile. That method builds the camera
 * and one group node per element category, then walks each element's geometry through
 * Generate3DObjects, RecurseElementParsing and the Add3DObject overloads into Revit3DObject trees.
 * Insert3DObject turns each tree into type, group and model nodes plus line-set or mesh resources,
 * and AttachShaderModifier shares one material and shader per distinct color and opacity. Naming,
 * shader, type-node and transform state live in instance fields that all these methods read and
 * update, so the order in which Generate3DObjects sets m_oTransformMatrix and then inserts objects
 * matters.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.BooleanOps;
using Mirilix.WelvoDor.Properties;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mesh = Autodesk.Revit.DB.Mesh;
using View3D = Autodesk.Revit.DB.View3D;
using View = Autodesk.Revit.DB.View;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3DWin;
using DradeZa.Util;
using SelviDex;
using Mirilix.Windows.Utilities.UI;

#endregion

namespace Mirilix.WelvoDor.U3D
{
    /// <summary>
    /// Holds the state of an export run. Reset, called only from the constructor, clears the object
    /// counter, the shader table and the category set. Every run fills m_oNamesList and
    /// m_oTypeNodes and nothing here clears them, so names handed out by one call of
    /// GenerateU3DFile still count in a later call on the same instance.
    /// </summary>
    public class Revit3DModel
    {
        #region Static Properties

        /// <summary>
        /// Category name used for elements whose Category is null and for the shared group node
        /// that GenerateU3DFile adds last. Insert3DObject also falls back to it when CategorySet
        /// does not know an object's category. It is a public static field, so reassigning it
        /// changes every instance.
        /// </summary>
        public static String GenericCategory = Resources.StrGenericCategory;
        /// <summary>
        /// A single space. AddTypeNode uses it as the type-node name root when an object's Name is
        /// null or empty, so the type node still gets a non-empty key in m_oNamesList and in the
        /// node palette.
        /// </summary>
        public static String EMPTY_NAME = " ";

        #endregion
        #region Constructors

        /// <summary>
        ///   Constructor
        /// </summary>
        /// <param name="uiRevitApp"></param>
        public Revit3DModel(UIApplication uiRevitApp)
        {
            // Runs before the settings are read. It replaces the material dictionary and category
            // set made by the field initializers and sets the object counter to zero.
            Reset();

            m_oRevitApp          = uiRevitApp;
            // GenerateU3DFile is only reached through this event, which GenerateU3DFileStub passes
            // to the progress form to raise.
            GenerateU3DEvent    += GenerateU3DFile;
            m_oTDSettings        = new ThreeDSettings();                        //Pull in the ThreeD settings
            m_oTDSettings.Load();                                              //Get settings saved in registry
            // These three flags are copied once here, so later changes to the settings object are
            // not seen by this exporter. UseRevitID, RemoveCharacters and ExportLinkedModels, by
            // contrast, are read from m_oTDSettings each time they are needed.
            m_bUseSectionBox     = m_oTDSettings.UseSectionBox;                //Set whether we should use Section Box
            m_bExportPolyLines   = m_oTDSettings.ExportPolyLines;              //Set whether we should export PolyLines or not
            m_bExportProperties  = m_oTDSettings.ExportProperties;             //Set whether to generate Meta properties for the model
            // Revit3DObject.EscapeCharacters is static, so this setting affects every
            // Revit3DObject in the process, not just this exporter.
            if (m_oTDSettings != null && !m_oTDSettings.RemoveCharacters)       //Set whether we should strip out special characters
                Revit3DObject.EscapeCharacters = false;
            else
                Revit3DObject.EscapeCharacters = true;
        }
        #endregion
        #region Variables

        /// <summary>
        /// Category names collected from the elements. GenerateCategoriesFromElements replaces the
        /// set when called with reset true and adds to it otherwise. Insert3DObject uses it to
        /// decide whether an object's own category or GenericCategory names its parent node.
        /// </summary>
        public Revit3DCategorySet CategorySet
        {
            get
            {
                return m_oCategorySet;
            }
        }

        /// <summary>
        /// Selects how the solid overload of Add3DObject builds objects. OnePartObject puts all
        /// faces of a solid into one object, and SplitObjectOnMaterial groups faces by material
        /// color. For any other value that overload adds nothing and returns the parent it was
        /// given.
        /// </summary>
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

        protected Revit3DCategorySet m_oCategorySet;
        protected UIApplication m_oRevitApp;
        protected bool m_bUseSectionBox = true;
        protected bool m_bExportPolyLines = true;
        protected bool m_bExportProperties = true;
        protected ObjectCreationStrategy m_eCreationStrategy = ObjectCreationStrategy.SplitObjectOnMaterial;


        /// <summary>
        /// Maps each base name to the last number used as its suffix. GetUniqueName, AddTypeNode
        /// and the view-node setup all write to it, so category, type, group and model nodes share
        /// one counter per base name.
        /// </summary>
        protected Dictionary<String, int> m_oNamesList = new Dictionary<String,int>();
        /// <summary>
        /// Maps a text key built from color and opacity to a shader index. Every object with the
        /// same diffuse color and opacity is attached to one shared material and shader instead of
        /// creating a new pair.
        /// </summary>
        protected Dictionary<String, int> m_oMatterialDescription = new Dictionary<String, int>();
        /// <summary>
        /// Transform of the geometry instance that Generate3DObjects is walking; it is reset to
        /// identity for each top-level geometry object. Insert3DObject reads it for any object
        /// whose own matrix is identity, so it must still hold the right instance matrix when that
        /// instance's objects are inserted.
        /// </summary>
        private BBMatrix44 m_oTransformMatrix = BBMatrix44.Identity;
        /// <summary>
        /// Type nodes keyed by object name plus category. Each value pairs the unique node name
        /// with the node itself, so later objects with the same name and category reuse the node
        /// and only need its name to parent to it.
        /// </summary>
        protected Dictionary<String, KeyValuePair<string, U3DBlockModelNode>> m_oTypeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
        /// <summary>
        /// Camera matrix built by GenerateU3DFile from the view's eye, direction and up vectors. A
        /// clone of it becomes the transform of the U3D view node.
        /// </summary>
        protected BBMatrix44 m_oCameraToWorld = BBMatrix44.Identity;
        /// <summary>
        /// Identity while the host model is processed. It is set to a link instance's transform
        /// before that link's elements are processed and is multiplied in front of every
        /// geometry-instance transform, so linked geometry lands at its placed position.
        /// </summary>
        protected Transform m_oCurrentTransform = Transform.Identity;

        private ThreeDSettings m_oTDSettings;

        /// <summary>
        /// Count of U3D model resources added so far, increased after each line-set or mesh
        /// resource. It names each new material and appears in the progress text.
        /// </summary>
        protected int m_iObjCount;

        /// <summary>
        /// Progress form set by GenerateU3DFileStub. The category and geometry passes check it for
        /// null, but the save and post-processing steps of GenerateU3DFile and the error path of
        /// GeneratePDFFromU3D use it directly, so it must be set before those steps run.
        /// </summary>
        private FormProgress m_oCallback;

        /// <summary>
        /// The active 3D view of the host document. It supplies the section box for clipping, the
        /// view used in host geometry options, and the visibility checks applied to linked
        /// elements.
        /// </summary>
        protected View3D m_oActiveView;

        /// <summary>
        /// Document whose materials GetAllMaterials reads. Null means the active document, and
        /// GenerateU3DFile sets it to each linked document in turn.
        /// </summary>
        protected Document m_oCurrentDocument;

        #endregion
        #region Methods


        /// <summary>
        /// Produces the palette name for a node. EscapeXMLEntities strips the name first, and when
        /// UseRevitID is on and an element is given, the ID text and element ID are appended. The
        /// first request for a name returns it unchanged, and later ones return name + " - " +
        /// counter. With UseRevitID off, "Wall" gives "Wall", then "Wall - 1", then "Wall - 2".
        /// With UseRevitID on, or with no settings object, the counter starts at 1, so the second
        /// request gives " - 2".
        /// </summary>
        public string GetUniqueName(string name, Element element)
        {
            name = EscapeXMLEntities(name);
            // The ID is appended before the dictionary lookup, so the counter is kept per
            // name-plus-ID. Calls with a null element, such as those for category nodes, never
            // carry an ID.
            if (element != null && m_oTDSettings != null && m_oTDSettings.UseRevitID)
                name += Resources.StrID + element.Id.IntegerValue;
            if (m_oNamesList.ContainsKey(name))
            {
                m_oNamesList[name]++;
                string emptyName = name + " - " + m_oNamesList[name];
                return emptyName;
            }
            else
            {
                int count = 1;
                if (m_oTDSettings != null && !m_oTDSettings.UseRevitID)
                {
                    count = 0;
                }
                m_oNamesList.Add(name, count);
                return name;
            }
        }
 
        /// <summary>
        /// Attaches a shader modifier to the U3D node
        /// </summary>
        /// <param name="u3d">The U3D document</param>
        /// <param name="newModelNode">The node to attach to</param>
        /// <param name="obj">The 3D object the node represents</param>
        /// <param name="diffuseColor">The color used for the shading in 0-1 rgb.</param>
        /// <returns></returns>
        protected int AttachShaderModifier(
            U3DFile u3d, U3DBlockModelNode newModelNode, Revit3DObject obj, out BBColor4 diffuseColor)
        {
            //Get the material and shader for our child, parent gets default
            U3DBlockMaterialResource childMaterialBlock = U3DBlockMaterialResource.GetDefault(null);
            // Every call builds a fresh default material named from m_iObjCount. It is added to
            // the palette only when its color-and-opacity key is new; otherwise it is dropped and
            // the existing shader index is reused.
            childMaterialBlock.SetName("material_" + m_iObjCount);
            // Objects without a color get mid grey 0.5. The default material's opacity stays as it
            // is, because transparency is only applied in the branch below.
            if (obj.ObjectColor == null)
                childMaterialBlock.DiffuseColor = new BBColor4(0.5f, 0.5f, 0.5f);
            else
            {
                // Revit colors run from 0 to 255 per channel and Revit transparency is a 0 to 100
                // percentage. So a channel value of 128 becomes about 0.502, and transparency 25
                // becomes opacity 0.75.
                float red = (float)obj.ObjectColor.Red / 255;
                float green = (float)obj.ObjectColor.Green / 255;
                float blue = (float)obj.ObjectColor.Blue / 255;

                childMaterialBlock.DiffuseColor = new BBColor4(red, green, blue);
                childMaterialBlock.Opacity = 1 - (float)obj.Transparency / 100;
            }

            // Returned through the out parameter so the line-set code can color every vertex with
            // the same value.
            diffuseColor = childMaterialBlock.DiffuseColor;

            int shaderIndex = 0;
            // The key is the text of the three float channels and the opacity, for example
            // "0.5-0.5-0.5-1". Objects with exactly the same printed color and opacity share one
            // shader.
            string matterialIndex = childMaterialBlock.DiffuseColor.Red + "-" + childMaterialBlock.DiffuseColor.Green + "-" + childMaterialBlock.DiffuseColor.Blue + "-" + childMaterialBlock.Opacity;
            if (!m_oMatterialDescription.ContainsKey(matterialIndex))
            {
                // The index is the palette count taken before this material is added, minus one.
                // The shader is named "shader_" plus that index, and callers store index + 1 as
                // OriginalShadingID. For example, with three materials already in the palette the
                // index is 2, the shader is shader_2 and the shading ID is 3.
                shaderIndex = u3d.MaterialResourcePalette.Count - 1;
                m_oMatterialDescription.Add(matterialIndex, shaderIndex);
                u3d.MaterialResourcePalette.Add(childMaterialBlock.Name, childMaterialBlock);
                U3DBlockLitTextureShader childShaderBlock = U3DBlockLitTextureShader.GetDefault(null);
                childShaderBlock.SetName("shader_" + shaderIndex);
                // The shader refers to its material by name. The dictionary keeps the pairing of
                // color key and shader index for later objects that share the color.
                childShaderBlock.SetMaterialName(childMaterialBlock.Name);
                u3d.LitTextureShaderResourcePalette.Add(childShaderBlock.Name, childShaderBlock);
            }
            else
            {
                shaderIndex = m_oMatterialDescription[matterialIndex];
            }
            // The node finds its shader by name, so the name built here must match the one
            // registered above or in an earlier call.
            newModelNode.SetShadingModifier("shader_" + shaderIndex, (ShaderAttribFlags) 3);
            return shaderIndex;
        }


        /// <summary>
        /// Looks up the type node for an object's name and category. It returns null when the
        /// dictionary is missing or the pair has not been seen; otherwise it returns the stored
        /// node name and node.
        /// </summary>
        protected KeyValuePair<String, U3DBlockModelNode>? GetTypeNode(Revit3DObject revitObject)
        {
            if (m_oTypeNodes == null)
                return null;
            // The key uses the raw object name, not the escaped or unique name, so every object
            // with the same name and category maps to one type node.
            string objCatName = revitObject.Name + " - " + revitObject.Category;

            if (!m_oTypeNodes.ContainsKey(objCatName))
                return null;

            KeyValuePair<string, U3DBlockModelNode> nodePair = m_oTypeNodes[objCatName];
   

            return nodePair;
        }

        /// <summary>
        /// Creates and registers a type node for an object's name and category. Dictionary.Add
        /// throws if the key already exists, which is why every caller tries GetTypeNode first. The
        /// node is neither put in the palette nor parented here; each caller does both.
        /// </summary>
        protected KeyValuePair<String, U3DBlockModelNode>? AddTypeNode(Revit3DObject revitObject)
        {
            if (m_oTypeNodes == null)
                m_oTypeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();

            string objCatName = revitObject.Name + " - " + revitObject.Category;
            String newTypeName = String.Empty;

            // Unlike GetUniqueName, this root is neither escaped nor given an element ID, but it
            // follows the same counter rules. With UseRevitID off, the first object named Door
            // gives the type node Door, and the group or model node made next from the same name
            // gets Door - 1.
            String typeNameRoot = revitObject.Name;
            if (String.IsNullOrEmpty(typeNameRoot))
                typeNameRoot = EMPTY_NAME;

            if (m_oNamesList.ContainsKey(typeNameRoot))
            {
                m_oNamesList[typeNameRoot]++;
                newTypeName = typeNameRoot + " - " + m_oNamesList[typeNameRoot];
            }
            else
            {
                int count = 1;
                if (m_oTDSettings != null && !m_oTDSettings.UseRevitID)
                {
                    count = 0;
                }
                m_oNamesList.Add(typeNameRoot, count);
                newTypeName = typeNameRoot;
            }

            U3DBlockModelNode typeNode = new U3DBlockModelNode(newTypeName, newTypeName);
            KeyValuePair<string, U3DBlockModelNode> nodePair = new KeyValuePair<string, U3DBlockModelNode>(newTypeName, typeNode);
            m_oTypeNodes.Add(objCatName, nodePair);

            return nodePair;
        }

        /// <summary>
        /// Recursively adds the convert object with all its subobject into the U3D
        /// </summary>
        /// <param name="u3d">The U3D to insert into</param>
        /// <param name="obj">Converted Revit Object</param>
        /// <param name="parent">The parent node</param>
        protected void Insert3DObject(U3DFile u3d, Revit3DObject obj, string parent)
        {
            // The parent name is escaped again so a name handed down from a recursive call matches
            // the escaped form stored in the palette. Removing the characters a second time
            // changes nothing.
            if (parent != null)
            {
                parent = EscapeXMLEntities(parent);
            }
            // A non-empty parent is the node name that children hang from. Top-level objects hang
            // from their category's node when CategorySet knows the category, and otherwise from
            // the GenericCategory node.
            string categoryName = parent;
            if (String.IsNullOrEmpty(parent))
            {
                categoryName = Revit3DModel.GenericCategory;
                if (CategorySet.CategoryExists(obj.Category))
                    categoryName = obj.Category;
            }

            //Add metadata flag
            Action<Revit3DObject, U3DBlock, bool> addMetadata = (pObj, pBlock, pType) => {
                // Metadata is attached only at the top level, when no parent name was passed. The
                // properties come from the element of the object passed to Insert3DObject, and the
                // flag picks type parameters (true) or instance parameters (false).
                if (String.IsNullOrEmpty(parent))
                {
                    string document = GenerateMetadata(obj.RevitElement, pType);

                    // An empty result means properties are off, there is no element, no parameter
                    // was written, or GenerateMetadata failed. No metadata block is attached then.
                    if (!String.IsNullOrEmpty(document))
                    {
                        string metaData = document;
                        U3DMetaData metaDataBlock = new U3DMetaData(metaData);
                        pBlock.AddMetaData(metaDataBlock);
                    }
                }
            };

       
            // Objects with their own matrix, such as meshes from nested instances, keep it. Others
            // take the matrix of the instance currently being walked, which is identity outside
            // any instance.
            BBMatrix44 tempMatrix = obj.TransformMatrix;

            //If object doesn't have a matrix, use global one
            if (tempMatrix.IsIdentity())
                tempMatrix = m_oTransformMatrix;

            // An object with children becomes a type node under its category, a group node under
            // that type node, and one subtree per child. Its own meshes and polylines are not
            // exported, because this branch returns after the children.
            if (obj.Children.Count > 0)
            {
                string newTypeName;
                KeyValuePair<string, U3DBlockModelNode>? nodePair = GetTypeNode(obj);
                if (nodePair == null)
                {
                    nodePair = AddTypeNode(obj);
                    U3DBlockModelNode typeNode = nodePair.Value.Value;
                    newTypeName = nodePair.Value.Key;
                    addMetadata.Invoke(obj, typeNode, true);
                    
                    // A new type node hangs from the category node and gets the type parameters as
                    // metadata. A reused type node already has both.
                    U3DParentNode node = new U3DParentNode(categoryName);

                    typeNode.SetParentNode(node);
                    u3d.NodePalette.Add(newTypeName, typeNode);
                }
                else
                {
                    newTypeName = nodePair.Value.Key;
                }

                String groupName = GetUniqueName(obj.Name, obj.RevitElement);
                // The constructor is given the category name, but the parent set from it is
                // cleared below and replaced by the type node, so the group hangs only under its
                // type.
                U3DBlockGroupNode groupNode = new U3DBlockGroupNode(groupName, categoryName);

                addMetadata.Invoke(obj, groupNode, false);

                if (groupNode.ParentNodes != null)
                    groupNode.ParentNodes = null;

                U3DParentNode node2 = new U3DParentNode(newTypeName);
                groupNode.SetParentNode(node2);
                u3d.NodePalette.Add(groupName, groupNode);
                // Children receive the group name as parent, so in the recursive call they take
                // the parent branch. They hang straight from the group with their own matrix, skip
                // the type-node lookup and get no metadata.
                for (int i = 0; i < obj.Children.Count; i++)
                {
                    Insert3DObject(u3d, obj.Children[i], groupName);
                }
                return;
            }

            if ((obj.PolyLines != null) && (obj.PolyLines.Count > 0))
            {
                // Builds a flat segment list in which each pair of entries is one line. Points A,
                // B, C give A, B, then B, C, so the list is A B B C. Points of the next polyline
                // continue the same list, so its first point is paired with the last point of the
                // previous polyline.
                List<BBVector3> polyLinePoints = new List<BBVector3>();
                foreach (PolyLine polyLine in obj.PolyLines)
                {
                    IList<XYZ> polyLineC = polyLine.GetCoordinates();
                    foreach (XYZ xyzPoint in polyLineC)
                    {
                        BBVector3 newPoint = new BBVector3((float)xyzPoint.X, (float)xyzPoint.Y, (float)xyzPoint.Z);
                        if (polyLinePoints.Count > 1)
                        {
                            polyLinePoints.Add(polyLinePoints[polyLinePoints.Count - 1]);
                        }
                        polyLinePoints.Add(newPoint);
                    }
                }
                // After n points the list holds 2n - 2 entries once n is at least 2, so the count
                // is odd only for a single point. That point is then doubled into one zero-length
                // segment.
                if (polyLinePoints.Count % 2 == 1)
                {
                    //Need to have even number of entries* in the PolyLines
                    polyLinePoints.Add(polyLinePoints[polyLinePoints.Count - 1]);
                }

                // An object that is the child of another is named after its parent plus the
                // element text, not after its own name.
                String objectName1 = obj.Name;
                if (obj.Parent != null)
                {
                    objectName1 = parent + Resources.StrElement;
                }

                string newName = objectName1;
                U3DBlockModelNode childNode;
                // With a parent, the model node hangs from the parent with the object's matrix.
                // Without one, a type node is found or made, and the model node hangs from it
                // instead of from the category.
                if (parent != null)
                {
                    if (String.IsNullOrEmpty(objectName1))
                        objectName1 = GetUniqueName("-", obj.RevitElement);
                    else
                        objectName1 = GetUniqueName(objectName1, obj.RevitElement);
                    newName = objectName1;
                    childNode = new U3DBlockModelNode(newName, objectName1);
                    U3DParentNode parentNode = new U3DParentNode(categoryName, tempMatrix);
                    addMetadata.Invoke(obj, childNode, false);
                    childNode.SetParentNode(parentNode);
                    u3d.NodePalette.Add(newName, childNode);
                }
                else
                {
                    string newTypeName = String.Empty;

                    KeyValuePair<string, U3DBlockModelNode>? nodePair = GetTypeNode(obj);
                    if (nodePair == null)
                    {
                        nodePair = AddTypeNode(obj);
                        U3DBlockModelNode typeNode = nodePair.Value.Value;
                        newTypeName = nodePair.Value.Key;
                        addMetadata.Invoke(obj, typeNode, true);
                        
                        U3DParentNode node = new U3DParentNode(categoryName);

                        typeNode.SetParentNode(node);
                        u3d.NodePalette.Add(newTypeName, typeNode);
                    }
                    else
                    {
                        newTypeName = nodePair.Value.Key;
                    }
                    // From here categoryName holds the type node's name, so the model node built
                    // next is parented to the type node.
                    categoryName = newTypeName;

                    if (String.IsNullOrEmpty(objectName1))
                        objectName1 = GetUniqueName("-", obj.RevitElement);
                    else
                        objectName1 = GetUniqueName(objectName1, obj.RevitElement);
                    newName = objectName1;
                    childNode = new U3DBlockModelNode(newName, objectName1);
                    U3DParentNode parentNode = new U3DParentNode(categoryName, tempMatrix);
                    addMetadata.Invoke(obj, childNode, false);
                    childNode.SetParentNode(parentNode);
                    u3d.NodePalette.Add(newName, childNode);
                }

                var pointsCollection = polyLinePoints.ToArray();
                // The section box is read from the host view for every object, including while
                // linked models are processed.
                BoundingBoxXYZ bbXYZ = m_oActiveView.GetSectionBox();

                // Clipping needs the setting on, an enabled box and at least one point. Even then
                // it runs only for a box with a non-identity transform or while processing links,
                // so an identity-transform box on the host model does not clip lines here.
                if (m_bUseSectionBox && bbXYZ != null && bbXYZ.Enabled && pointsCollection != null && pointsCollection.Length > 0)
                {
                    if (!bbXYZ.Transform.IsIdentity || ProcessingLinkedFiles)
                    {
                        var boundingPlanes = GetBoundingPlanes(bbXYZ);
                        // IntersectLines may replace the array through ref, so the count checked
                        // below is that of the clipped points.
                        MeshUtility.IntersectLines(boundingPlanes, ref pointsCollection);
                    }
                }

                // Check if the object has any points
                if (pointsCollection.Length > 0)
                {
                    // If clipping removed every point, this block is skipped and the model node
                    // added above stays in the palette without a line-set resource.
                    U3DBlockLineSet lineSet = (U3DBlockLineSet)U3DBlockLineSet.GetDefault(null);
                    var pointCount = pointsCollection.Length;
                    BBVector3[] points = new BBVector3[pointCount];
                    for (int i = 0; i < pointCount; i++)
                    {
                        points[i] = new BBVector3(pointsCollection[i].X, pointsCollection[i].Y, pointsCollection[i].Z);

                    }

                    lineSet.Positions = points;

                    // Positions come in pairs, so the line count is half the position count: 6
                    // positions give 3 lines.
                    lineSet.PositionCount = (uint)pointsCollection.Length;
                    lineSet.LineSetDescription.LineCount = lineSet.PositionCount/2;
                    lineSet.LineSetDescription.PositionCount = lineSet.PositionCount;

                    // The continuation block receives the same name and points as the line set.
                    U3DBlockLineSetContinuation lineSetContinuation = new U3DBlockLineSetContinuation(lineSet, newName, points);

                    lineSet.SetContinuation(lineSetContinuation);

                    lineSet.SetName(newName);

                    BBColor4 diffuseColor;
                    int shaderIndex = AttachShaderModifier(u3d, childNode, obj, out diffuseColor);

                    // One diffuse color is stored per position, all with the same value, both in
                    // the array and in the list. So 6 positions give 6 color entries.
                    lineSet.DiffuseColors = new BBColor4[(int)lineSet.PositionCount];
                    lineSet.DiffuseColorsList = new List<BBColor4>();
                    for (long i = 0; i < lineSet.PositionCount; i++)
                    {
                        lineSet.DiffuseColors[i] = diffuseColor;
                        lineSet.DiffuseColorsList.Add(diffuseColor);
                    }
                    lineSet.LineSetDescription.DiffuseColorCount = lineSet.PositionCount;
                    lineSet.DiffuseCount = lineSet.PositionCount;

                    // Each line's two color indices point at its own two position indices. This
                    // works because colors are stored one per position.
                    foreach (U3DNewLineInfo lineInfo in lineSet.LineInfo)
                    {
                        lineInfo.HasDiffuseColors[0] = true;
                        lineInfo.HasDiffuseColors[1] = true;
                        lineInfo.DiffuseColorIndices[0] = lineInfo.FirstPositionIndex;
                        lineInfo.DiffuseColorIndices[1] = lineInfo.SecondPositionIndex;
                    }
                    U3DShadingDescription sd = new U3DShadingDescription();
                    sd.Attributes = (U3DShadingDescription.ShadingFlags) 1;
                    // The shading ID is the shader index plus one, matching the index that
                    // AttachShaderModifier returned for this node.
                    sd.OriginalShadingID = (uint)shaderIndex + 1;
                    lineSet.LineSetDescription.AddShadingDescription(sd);

                    // The resource is keyed by the same name as the model node built above.
                    u3d.ModelResourcePalette.Add(lineSet.Name, lineSet);

                    m_iObjCount++;
                }

            }

            {
                // Every childless object reaches this block, including one that produced lines
                // above. All of its non-null meshes are merged into a single vertex list and a
                // single index list.
                List<BBVector3> faceVertices = new List<BBVector3>();
                {
                    List<int> faceIndices = new List<int>();
                    // Combine all meshes into one face


                    foreach (Mesh mesh in obj.Meshes)
                    {
                        if (mesh == null)
                        {
                            continue;
                        }

                        // Indices of each mesh are shifted by the number of vertices already
                        // collected. If the first mesh has 4 vertices, index 0 of the second mesh
                        // becomes 4.
                        int prevOffset = faceVertices.Count();
                        foreach (XYZ v in mesh.Vertices)
                        {
                            faceVertices.Add(new BBVector3(v.X, v.Y, v.Z));
                        }
                        int numTriangles = mesh.NumTriangles;
                        for (int triIdx = 0; triIdx < numTriangles; triIdx++)
                        {
                            MeshTriangle tri = mesh.get_Triangle(triIdx);
                            faceIndices.Add((int)tri.get_Index(0) + prevOffset);
                            faceIndices.Add((int)tri.get_Index(1) + prevOffset);
                            faceIndices.Add((int)tri.get_Index(2) + prevOffset);
                        }
                    }
                    BBVector3[] finalVertices = faceVertices.ToArray();

                    // If we have a sectionbox, we should apply it
                    BoundingBoxXYZ bbXYZ = m_oActiveView.GetSectionBox();
                    // Same conditions as for lines. Intersect may replace both arrays through ref,
                    // and when it leaves no vertices the index list is emptied so no faces are
                    // built.
                    if (m_bUseSectionBox && bbXYZ != null && bbXYZ.Enabled && finalVertices != null && finalVertices.Length > 0)
                    {
                        int[] indices = faceIndices.ToArray();

                        if (!bbXYZ.Transform.IsIdentity || ProcessingLinkedFiles)
                        {
                            var boundingPlanes = GetBoundingPlanes(bbXYZ);
                            MeshUtility.Intersect(boundingPlanes, ref finalVertices, ref indices);
                        }

                        // Check that something remains to be put into U3D
                        if (finalVertices != null && finalVertices.Length > 0)
                            faceIndices = indices.ToList();
                        else
                            faceIndices = new List<int>();
                    }

                    // Integer division drops any trailing one or two indices. When clipping
                    // emptied the vertices, the count is 0 and nothing below is created.
                    int faceCount = 0;
                    if (faceIndices != null)
                        faceCount = faceIndices.Count() / 3;

                    List<U3DBaseFace> faceCornerInfo = new List<U3DBaseFace>();
                    int counter = 0;

                    for (int i = 0; i < faceCount; ++i)
                    {
                        // Each triangle becomes three corners that carry only a position index.
                        // Normals are left to the exporter, and no texture coordinates are used.
                        U3DBaseCornerInfo[] tList = new U3DBaseCornerInfo[3];
                        tList[0] = new U3DBaseCornerInfo();
                        tList[0].PositionIndex = (uint)faceIndices[counter];
                        //If normal indices are set to zero, they are computed automatically during export.
                        tList[0].NormalIndex = 0;
                        tList[0].TextureCoordIndex = new uint[0];//If no texture coordinates are used, then texture coordinate indices can be set to null.
                        tList[1] = new U3DBaseCornerInfo();
                        tList[1].PositionIndex = (uint)faceIndices[counter + 1];
                        //If normal indices are set to zero, they are computed automatically during export.
                        tList[1].NormalIndex = 0;
                        tList[1].TextureCoordIndex = new uint[0];//If no texture coordinates are used, then texture coordinate indices can be set to null.
                        tList[2] = new U3DBaseCornerInfo();
                        tList[2].PositionIndex = (uint)faceIndices[counter + 2];
                        //If normal indices are set to zero, they are computed automatically during export.
                        tList[2].NormalIndex = 0;
                        tList[2].TextureCoordIndex = new uint[0];//If no texture coordinates are used, then texture coordinate indices can be set to null.
                        U3DBaseFace baseFace = new U3DBaseFace(0, tList);
                        faceCornerInfo.Add(baseFace);

                        counter += 3;
                    }

                    uint numFaces = (uint)faceCornerInfo.Count;
                    // Nodes are only created when at least one face survives, so an object with
                    // lines and no meshes adds nothing here.
                    if (numFaces > 0)
                    {
                        // Child objects are named after their parent plus the element text, as in
                        // the line branch.
                        String objectName1 = obj.Name;
                        if (obj.Parent != null)
                        {
                            objectName1 = parent + Resources.StrElement;
                        }

                        // Only a top-level object gets a type node here. With a parent,
                        // categoryName already holds the parent's name.
                        if (parent == null)
                        {
                            // if children is 0, then this is a type node that needs to be created
                            string newTypeName = String.Empty;

                            KeyValuePair<string, U3DBlockModelNode>? nodePair = GetTypeNode(obj);
                            if (nodePair == null)
                            {
                                nodePair = AddTypeNode(obj);
                                U3DBlockModelNode typeNode = nodePair.Value.Value;
                                newTypeName = nodePair.Value.Key;
                                addMetadata.Invoke(obj, typeNode, true);
                                U3DParentNode node = new U3DParentNode(categoryName);

                                typeNode.SetParentNode(node);
                                u3d.NodePalette.Add(newTypeName, typeNode);
                            }
                            else
                            {
                                newTypeName = nodePair.Value.Key;
                            }
                            categoryName = newTypeName;
                        }

                        if (String.IsNullOrEmpty(objectName1))
                            objectName1 = GetUniqueName("-", obj.RevitElement);
                        else
                            objectName1 = GetUniqueName(objectName1, obj.RevitElement);

                        string newName = objectName1;
                        // The model node and the mesh resource share objectName1 as their name and
                        // key.
                        U3DBlockModelNode newModelNode = new U3DBlockModelNode(newName, objectName1);
                        U3DParentNode newParentNode = new U3DParentNode(categoryName, tempMatrix);
                        addMetadata.Invoke(obj, newModelNode, false);
                        newModelNode.SetParentNode(newParentNode);
                        u3d.NodePalette.Add(newName, newModelNode);

                        BBColor4 diffuseColor;
                        int shaderIndex = AttachShaderModifier(u3d, newModelNode, obj, out diffuseColor);


                        // Unlike the line set, no attribute flags are set on this shading
                        // description; it only carries the shading ID, again the shader index plus
                        // one.
                        U3DShadingDescription sd = new U3DShadingDescription();
                        sd.OriginalShadingID = (uint)shaderIndex + 1;

                        // The mesh resource gets the merged or clipped vertices and the faces. No
                        // normals are passed, and the color and texture-coordinate arrays are
                        // empty.
                        U3DBlockRightHemisphere currentModel = new U3DBlockRightHemisphere(u3d, objectName1, new List<U3DShadingDescription>() { sd }, finalVertices, null, faceCornerInfo.ToArray(), new BBColor4[0],
                                                                                         new BBColor4[0], new U3DTextureCoord[0]);
                        u3d.ModelResourcePalette.Add(objectName1, currentModel);
                        m_iObjCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the six planes of a section box in model space. Each minimum plane passes
        /// through the origin moved along one basis axis by the minimum value and faces along that
        /// axis. Each maximum plane passes through the maximum point and faces the other way, so
        /// all normals point into the box. For an identity transform with Min (0,0,0) and Max
        /// (10,10,10), the X planes are x = 0 facing +X and x = 10 facing -X.
        /// </summary>
        private static BBPlane[] GetBoundingPlanes(BoundingBoxXYZ bbXYZ)
        {
            Func<XYZ, BBVector3> toBBVector3 = (XYZ v) =>
            {
                return new BBVector3(v.X, v.Y, v.Z);
            };

            XYZ tBasisX = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisX * bbXYZ.Min.X;
            XYZ tBasisY = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisY * bbXYZ.Min.Y;
            XYZ tBasisZ = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisZ * bbXYZ.Min.Z;
            XYZ max_tBasisX = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisX * bbXYZ.Max.X;
            XYZ max_tBasisY = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisY * bbXYZ.Max.Y;
            XYZ max_tBasisZ = bbXYZ.Transform.Origin + bbXYZ.Transform.BasisZ * bbXYZ.Max.Z;
            var planes = new[]
            {
                new BBPlane(toBBVector3(tBasisX), toBBVector3(bbXYZ.Transform.BasisX)),
                new BBPlane(toBBVector3(tBasisY), toBBVector3(bbXYZ.Transform.BasisY)),
                new BBPlane(toBBVector3(tBasisZ), toBBVector3(bbXYZ.Transform.BasisZ)),
                new BBPlane(toBBVector3(max_tBasisX), -toBBVector3(bbXYZ.Transform.BasisX)),
                new BBPlane(toBBVector3(max_tBasisY), -toBBVector3(bbXYZ.Transform.BasisY)),
                new BBPlane(toBBVector3(max_tBasisZ), -toBBVector3(bbXYZ.Transform.BasisZ))
            };
            return planes;
        }

        /// <summary>
        /// Applies a Revit transform to a point as x times BasisX plus y times BasisY plus z times
        /// BasisZ plus Origin. With identity bases and Origin (1,2,3), the point (1,0,0) becomes
        /// (2,2,3).
        /// </summary>
        public static XYZ TransformPoint(XYZ point, Transform transform)
        {
            double x1 = point.X;
            double y1 = point.Y;
            double z1 = point.Z;

            XYZ tBasisX = transform.get_Basis(0);
            XYZ tBasisY = transform.get_Basis(1);
            XYZ tBasisZ = transform.get_Basis(2);

            XYZ translation = transform.Origin;

            double x2 = (x1 * tBasisX.X) + (y1 * tBasisY.X) + (z1 * tBasisZ.X) + translation.X;
            double y2 = (x1 * tBasisX.Y) + (y1 * tBasisY.Y) + (z1 * tBasisZ.Y) + translation.Y;
            double z2 = (x1 * tBasisX.Z) + (y1 * tBasisY.Z) + (z1 * tBasisZ.Z) + translation.Z;

            return new XYZ(x2, y2, z2);


        }




        /// <summary>
        ///   Apply the convert to a elements
        /// </summary>
        /// <param name="outputFileName"> Output file name </param>
        internal delegate bool GenerateU3DDelegate(String outputFileName, int postprocessing);

        /// <summary>
        /// Event interface
        /// </summary>
        internal event GenerateU3DDelegate GenerateU3DEvent;

        /// <summary>
        /// Event stub method
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="pCallback"></param>
        /// <returns></returns>
        public bool GenerateU3DFileStub(String fileName, int postprocessing, FormProgress pCallback)
        {
            // The form is stored before the event is raised because GenerateU3DFile and its
            // helpers update it, check it for cancellation and set its Result.
            m_oCallback = pCallback;
            // Export runs through the progress form, which raises GenerateU3DEvent. This stub
            // returns the export result.
            return (bool)pCallback.Invoke(GenerateU3DEvent, fileName, postprocessing);
        }

        /// <summary>
        /// Lists the paths of .rvt files referenced in the transmission data of the view's
        /// document. The data is read from the file at PathName, not from the open model, so the
        /// list reflects the references as last saved.
        /// </summary>
        protected List<String> GetLinkedRevitFiles(View activeView)
        {
            //Create list to hold linked project paths
            List<string> linkedRevitFilePaths = new List<string>();

            //Obtain the active revit document
            Document currentDocument = activeView.Document;

            //Create model path from the active revit file path
            ModelPath currentDocumentPath = ModelPathUtils.ConvertUserVisiblePathToModelPath(currentDocument.PathName);

            //Convert path to user visible form
            string currentDocumentPathToRead = ModelPathUtils.ConvertModelPathToUserVisiblePath(currentDocumentPath);

            //Read the data from the file
            TransmissionData transData = TransmissionData.ReadTransmissionData(currentDocumentPath);

            //Check the data was read in correctly
            if (transData != null)
            {
                //Obtain a list of all the reference files found
                ICollection<ElementId> externalResourceRefIds = transData.GetAllExternalFileReferenceIds();

                //Obtain the external file reference of each file and then add to the list of linked files
                foreach (ElementId linkedResourceId in externalResourceRefIds)
                {
                    ExternalFileReference externalFileReference = transData.GetLastSavedReferenceData(linkedResourceId);
                    // The path variable is reused for each reference. The last-saved data gives
                    // the path recorded when the file was last saved.
                    currentDocumentPathToRead = ModelPathUtils.ConvertModelPathToUserVisiblePath(externalFileReference.GetPath());

                    //Checking if the file extension is that of a revit file, if so save the path
                    if (Path.GetExtension(currentDocumentPathToRead.ToLower()) == ".rvt")
                    {
                        // The extension test runs on the lower-cased path, so both .RVT and .rvt
                        // qualify, and links to other file kinds are skipped.
                        linkedRevitFilePaths.Add(currentDocumentPathToRead);
                    }
                }
            }

            // An empty list is returned when no transmission data could be read.
            return linkedRevitFilePaths;
        }

        /// <summary>
        /// False while the host model is processed and true for linked models. When true, the host
        /// view is not set in geometry options, section-box clipping runs even for an identity box
        /// transform, and top-level linked solids take the link transform.
        /// </summary>
        public bool ProcessingLinkedFiles { get; set; }

        /// <summary>
        /// Returns the external file reference of every RevitLinkType in the document.
        /// </summary>
        public static IEnumerable<ExternalFileReference> GetLinkedFileReferences(Autodesk.Revit.DB.Document document)
        {
            var collector = new FilteredElementCollector(document);
            var referenceType = typeof(RevitLinkType);
            var linkedFileReferences = collector.OfClass(referenceType).Select(x => x.GetExternalFileReference()).ToList();
            return linkedFileReferences;
        }

        public static IEnumerable<Document> GetLinkedDocuments(Autodesk.Revit.DB.Document document)
        {
            var linkedFileReferences = GetLinkedFileReferences(document);
            var linkedFileNames = linkedFileReferences.Select(x => ModelPathUtils.ConvertModelPathToUserVisiblePath(x.GetAbsolutePath())).ToList();
            // Only documents already open in the session are returned, matched by exact,
            // case-sensitive equality of PathName with the link's absolute path. A link whose
            // document is not open is absent from the result.
            var linkedDocuments = document.Application.Documents.Cast<Document>().Where(doc => linkedFileNames.Any(fileName => doc.PathName.Equals(fileName)));
            return linkedDocuments;
        }
            
        /// <summary>
        ///   Generate a U3D File from the active 3D view
        /// </summary>
        /// <param name="fileName"> U3D file name </param>
        public bool GenerateU3DFile(String fileName, int postprocessing)
        {
            // Per-run state is reset first. If the active view is not a 3D view, the method
            // returns false before anything is written.
            ProcessingLinkedFiles = false;
            m_oActiveView = null;
            List<string> revitLinkedFiles = new List<string>();
            UIDocument activeDocument = m_oRevitApp.ActiveUIDocument;
            FilteredElementCollector collector = new FilteredElementCollector(activeDocument.Document);
            collector.OfClass(typeof(View3D));
            IList<Element> views = collector.ToElements();

            View3D tempView3D = activeDocument.ActiveView as View3D;
            if (tempView3D == null)
                return false;

            m_oActiveView = tempView3D;
            //Variables to hold linked models
            List<Transform> transforms = new List<Transform>();
            // documentCollections, documents and transforms are parallel lists: entry i of each
            // belongs to the same link instance.
            List<ICollection<Element>> documentCollections = new List<ICollection<Element>>();
            List<Document> documents = new List<Document>();

            //Checking if the linked files should be exported
            if (m_oTDSettings.ExportLinkedModels)
            {
                //Filter and collect all the instances within the document
                var linkedCollector = new FilteredElementCollector(activeDocument.Document);
                linkedCollector.OfClass(typeof(RevitLinkInstance));
                IList<Element> linkedViews = linkedCollector.ToElements();

                Options opt = new Options();

                // Only links whose documents are open in the session can be matched below.
                List<Document> linkedDocuments = GetLinkedDocuments(activeDocument.Document).ToList();

                foreach (Element element in linkedViews)
                {
                    //Identifying the element is a actually a revit file, not a text or excel file
                    if (element is RevitLinkInstance)
                    {
                        RevitLinkInstance tempRevitLinkInstance = element as RevitLinkInstance;

                        // Get the corresponding document.
                        Document linkedDoc = null;
                        //Iterate through the linked documents, checking their content and name match
                        foreach (Document doc in linkedDocuments)
                        {
                            // A link instance is matched to the first open linked document whose
                            // lower-cased file name occurs in the instance's lower-cased name. For
                            // example, an instance named "site.rvt : 1" matches a document whose
                            // path ends in Site.rvt.
                            string linkFileName = Path.GetFileName(doc.PathName).ToLower();
                            if (tempRevitLinkInstance.Name.ToLower().Contains(linkFileName))
                            {
                                linkedDoc = doc;
                                break;
                            }
                        }

                        //If a corresponding document to the instance was found
                        if (linkedDoc != null)
                        {
                            //Collect all the elements of the linked file and add to a collection
                            var collectorLinkedFile = new FilteredElementCollector(linkedDoc).WhereElementIsNotElementType();
                            var linkedDocElements = collectorLinkedFile.ToElements();
                            var linkedFileCollection = new List<Element>();
                            // Each linked element is tested for hiding against the host's active
                            // view, because that is the view being exported.
                            foreach (var linkedDocElement in linkedDocElements)
                            {
                                //If element is hidden skip it
                                if (linkedDocElement.IsHidden(m_oActiveView))
                                    continue;

                                // Category hiding is checked only for categories that allow
                                // visibility control in the view; elements without a category skip
                                // the check.
                                if (linkedDocElement.Category != null)
                                {
                                    if (linkedDocElement.Category.get_AllowsVisibilityControl(m_oActiveView))
                                    {
                                        if (m_oActiveView.GetCategoryHidden(linkedDocElement.Category.Id))
                                            continue;
                                    }
                                }

                                // Geometry element
                                var geomElement = linkedDocElement.get_Geometry(opt);
                                // Elements are kept only if they produce geometry with default
                                // options and a transformed copy of it, so the later pass never
                                // receives elements without geometry from a link.
                                if (geomElement == null)
                                    continue;

                                // Transformed geometry element
                                var transGeomElement = geomElement.GetTransformed(Transform.Identity);
                                if (transGeomElement == null)
                                    continue;

                                //Add element to collection
                                linkedFileCollection.Add(linkedDocElement);
                            }

                            //Add linked file to the collection of linked files
                            documentCollections.Add(linkedFileCollection);
                            // The same linked document can be added several times, once per
                            // instance and each time with that instance's transform, so its
                            // elements are exported at every placement.
                            documents.Add(linkedDoc);

                            //Get the transform information
                            Transform currentTransform = tempRevitLinkInstance.GetTransform();

                            //Store the transform information for later use
                            transforms.Add(currentTransform);
                        }
                    }
                }
            }

            m_oCameraToWorld = BBMatrix44.Identity;
            BBVector3 origin = new BBVector3(m_oActiveView.Origin.X, m_oActiveView.Origin.Y, m_oActiveView.Origin.Z);
            BBVector3 forward = new BBVector3(m_oActiveView.ViewDirection.X, m_oActiveView.ViewDirection.Y, m_oActiveView.ViewDirection.Z);

            // The view's parameter named "Section Box" is set to 1 when the view has one, before
            // the section box is read below.
            Parameter parameter = m_oActiveView.LookupParameter("Section Box");
            if (parameter != null)
            {
                parameter.Set(1);
            }
            BoundingBoxXYZ sectionbox = m_oActiveView.GetSectionBox();
            XYZ transformOrigin = sectionbox.Transform.Origin;
            // Camera distance is measured from the section box transform origin to the eye. For
            // example, 50 units places the target 50 units along the view direction from the eye.
            float camDistance = (float)transformOrigin.DistanceTo(m_oActiveView.GetOrientation().EyePosition);

            BBVector3 step2Origin = new BBVector3(m_oActiveView.GetOrientation().EyePosition.X, m_oActiveView.GetOrientation().EyePosition.Y, m_oActiveView.GetOrientation().EyePosition.Z);
            // step1Origin is one direction-vector step behind the eye, and target lies camDistance
            // along the direction.
            var step1Origin = step2Origin - (forward);
            var target = step2Origin + (forward * camDistance);
            BBVector3 up = new BBVector3(m_oActiveView.UpDirection.X, m_oActiveView.UpDirection.Y, m_oActiveView.UpDirection.Z);

            var rotation = BBMatrix44.RotationYawPitchRoll((float)Math.PI, 0, 0);

            // The look-at matrix is built from target, step1Origin and up, turned by a half-turn
            // yaw, and inverted in place. The result is the camera-to-world matrix that is cloned
            // into the view node.
            m_oCameraToWorld = BBMatrix44.LookAtLH(target, step1Origin, up);
            m_oCameraToWorld *= rotation;
            m_oCameraToWorld.Invert();

            // get all elements of the current document
            FilteredElementCollector elementCollector = new FilteredElementCollector(activeDocument.Document, activeDocument.Document.ActiveView.Id);
            // For the host model only the elements of the active view are gathered. Linked models
            // were gathered from the whole linked document and filtered above.
            ICollection<Element> elements = elementCollector.ToElements();
            try
            {
                U3DFile u3d = new U3DFile(UtilitiesFactory.Worker.CreateFileSourceFactory());

                // Returns false when the user cancels in the progress form. The host pass starts a
                // new category set.
                bool isSuccessful = GenerateCategoriesFromElements(elements);
                if (!isSuccessful)
                    return false;

                if (m_oTDSettings.ExportLinkedModels)
                {
                    int count = documentCollections.Count();

                    for (int i = 0; i < count; ++i)
                    {
                        // Linked categories are added to the same set without resetting it.
                        isSuccessful = GenerateCategoriesFromElements(documentCollections[i], false);
                    }
                }

                if (CategorySet != null)
                {
                    bool shouldCreateGenericCategory = false;
                    var categoryNames = new List<string>();
                    // Categories are sorted with String.Compare so nodes are added in a fixed
                    // order. The generic category is held back and added last under its own name,
                    // without a numbered suffix.
                    foreach (string categoryName in CategorySet.Categories.Keys)
                    {
                        categoryNames.Add(categoryName);
                    }
                    categoryNames.Sort((x,y) => {return String.Compare(x,y);});
                    foreach(string categoryName in categoryNames)
                    {
                        Revit3DCategory category = CategorySet.Categories[categoryName];
                        if (category.Name == GenericCategory)
                        {
                            shouldCreateGenericCategory = true;
                        }
                        else
                        {
                            U3DBlockGroupNode node = new U3DBlockGroupNode(category.Name);
                            // The node is built with the plain category name, while its palette
                            // key goes through GetUniqueName, so the key can carry a suffix if the
                            // name was already used.
                            string name = GetUniqueName(category.Name, null);
                            u3d.NodePalette.Add(name, node);
                        }
                    }

                    if (shouldCreateGenericCategory)
                    {
                        U3DBlockGroupNode node = new U3DBlockGroupNode(GenericCategory);
                        u3d.NodePalette.Add(GenericCategory, node);
                    }

                }
                // Create View node
                string viewName = "Default";
                // A single view node named Default, holding the camera matrix and an empty parent
                // name.
                U3DBlockViewNode viewNode = new U3DBlockViewNode(viewName, "camera_revit");
                U3DParentNode viewParentNode = new U3DParentNode("", m_oCameraToWorld.Clone());
                viewNode.SetParentNode(viewParentNode);

                u3d.ViewNodePalette.Add(viewName, viewNode);
                // Registering Default with counter 0 makes a later GetUniqueName for the same text
                // return "Default - 1".
                m_oNamesList.Add(viewName, 0);

   

                // Host objects are generated with ProcessingLinkedFiles false and the link
                // transform at identity.
                isSuccessful = Generate3DObjects(u3d, elements);
                if (!isSuccessful)
                    return false;

                if (m_oTDSettings.ExportLinkedModels)
                {
                    // From here every call sees ProcessingLinkedFiles true. The flag goes back to
                    // false only at the start of the next run.
                    ProcessingLinkedFiles = true;
                    //Process all the linked files and add to this file
                    int count = documentCollections.Count();
                    for (int i = 0; i < count; ++i)
                    {
                        //Set the current transform and documents
                        m_oCurrentTransform = transforms[i];
                        ICollection<Element> linkedElements = documentCollections[i];
                        m_oCurrentDocument = documents[i];
                        // Clearing the map makes GetMaterial rebuild it from the linked document
                        // set just above, because material IDs belong to one document.
                        m_oMaterialMap = null;

                        isSuccessful = Generate3DObjects(u3d, linkedElements);
                        if (!isSuccessful)
                            return false;
                    }
                }

                // DoEvents lets the form repaint before the blocking file write.
                m_oCallback.SetText(Resources.StrSaveU3DFile);
                m_oCallback.Text = UtilitiesFactory.Worker.GetBrand().ProductNameShort;
                Application.DoEvents();
                u3d.WriteToFile(fileName);
                // postprocessing 2 puts the U3D file name on the clipboard under a custom data
                // format. The second argument, true, keeps it there after the application exits.
                if (postprocessing == 2)
                {
                    m_oCallback.Text = Resources.StrSaveToClipboard;
                    Application.DoEvents();
                    // Post Process U3D
                    DataObject data = new DataObject("Mirilix.Core.Utilities.Redline.U3DClipboardData", fileName);
                    Clipboard.SetDataObject(data, true);
                }
                else if (postprocessing == 1)
                {
                    m_oCallback.Text = Resources.StrSavePDFFile;
                    Application.DoEvents();
                    // The PDF name is the U3D path without its extension, so out\model.u3d gives
                    // out\model. The U3D file is then deleted whatever the PDF result, and a
                    // failed delete is ignored.
                    string newFilename = String.Concat(Path.GetDirectoryName(fileName), "\\", Path.GetFileNameWithoutExtension(fileName));

                    bool doProcess = GeneratePDFFromU3D(newFilename, fileName);
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch (Exception ) {}

                    return doProcess;
                }


                // Reached only for postprocessing values other than 1, since the PDF branch
                // returns earlier.
                GC.Collect();
            }
            catch (CreateU3DException e)
            {
                // A CreateU3DException with Result -1 sets the form's Result to 1. Whatever its
                // Result, this catch leads to the method returning true.
                if (e.Result == -1)
                {
                    m_oCallback.Result = 1;
                }
            }
            return true;
        }

        public bool GeneratePDFFromU3D(String outputPDFFileName, String inputU3DFileName)
        {
            try
            {
                // Builds a one-page PDF whose page holds a 3D annotation with the U3D data. The
                // settings are loaded afresh here, so page size, lighting, render mode, background
                // and view options come from the stored settings, not from m_oTDSettings.
                DradeZa.Documents docs = new DradeZa.Documents(null);
                SelviDex.PushbuttonPub.log.Log("Create new document...");
                DradeZa.Document doc = docs.CreateNewDocument();
                var threeDSettings = new ThreeDSettings();
                threeDSettings.Load();
                // All document changes happen inside this transaction. The finally block ends it
                // on every exit path, including the early false returns.
                DradeZa.DocumentTransaction tran = doc.TransactionStart("*CreatePDFfromU3DTransaction", DradeZa.DocTransRebuildEnum.none, null);
                try
                {
                    Application.DoEvents();
                    SelviDex.PushbuttonPub.log.Log("Insert page...");
                    // Inserts a blank page at index 0, sized from the settings' Width and Height.
                    doc.Pages.Insert(0, threeDSettings.Width, threeDSettings.Height, 1, DradeZa.Page.PageStyleEnum.Blank, null, 0);

                    DradeZa.Page page = doc.DocCatalog.Pages[0];
                    // If the page cannot be fetched, nothing is saved, and after the finally block
                    // the method returns true.
                    if (page != null)
                    {
                        SelviDex.PushbuttonPub.log.Log("Add Annotation...");
                        Annotation3D ann = page.Annotations.Add(AnnotationTypeEnu.ThreeD) as Annotation3D;
                        if (ann != null)
                        {
                            SelviDex.PushbuttonPub.log.Log("Set model data...");
                            View3DAddType viewType = threeDSettings.View3DAddType;
                            var lightType = threeDSettings.Lighting;     
                            var renderMode = threeDSettings.RenderMode;
                            using (FileStream fileRead = File.OpenRead(inputU3DFileName))
                            {
                                // The annotation's rectangle covers the whole page. False is
                                // returned when the model data cannot be set.
                                if (!ann.SetModelData(fileRead, new BBRectangleF(0, 0, page.Width, page.Height)))
                                {
                                    return false;
                                }
                            }

                            // setAsDefault is true when the Replace_Views flag is among the view
                            // options.
                            bool setAsDefault = (viewType & View3DAddType.Replace_Views) == View3DAddType.Replace_Views;
                            bool oldRelStyle = false;
                            var viewList = ViewListBuilder.BuildViews(ann, false, (DradeZa.PDFGraphics3D.View3DAddType)viewType, threeDSettings.Background.ToBBColor(), (Lighting3D.Lighting3DEnum)lightType, (RenderMode3D.RenderModeEnum)renderMode, out oldRelStyle);
                            if (!ann.SetModelViews(setAsDefault, false, oldRelStyle, viewList))
                            {
                                return false;
                            }
                        }

                        page.Annotations.Unload(true);
                        SelviDex.PushbuttonPub.log.Log("Save PDF file...");
                        var ok = doc.SaveAs(outputPDFFileName, DradeZa.Document.SaveTypeEnum.Publish, -1);
                        return ok;
                    }
                }
                finally
                {
                    doc.TransactionEnd(); // prevent lock of the original document when generating a new document in process
                }

            }
            catch (Exception e)
            {
                // An error in any step is logged with its inner message and reported, sets the
                // form's Result to -1, and makes the method return false.
                string message = e.Message;
                if (e.InnerException != null)
                    message += "\n" + e.InnerException.Message;
                SelviDex.PushbuttonPub.log.Err("GeneratePDFFromU3D", message, e);
                DradeZa.Util.PDFUtil.Report.Err(e);
                m_oCallback.Result = -1;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the category set with one name per element, using GenericCategory for elements
        /// without a category. The host pass resets the set, and linked passes call with reset
        /// false to add to it. On cancel it sets Result to 2 and returns false with the set partly
        /// filled.
        /// </summary>
        protected bool GenerateCategoriesFromElements(ICollection<Element> elements, bool reset = true)
        {
            if (reset)
                m_oCategorySet = new Revit3DCategorySet();
            int counter = 0;
            int count = elements.Count;
            if (m_oCallback != null)
            {
                m_oCallback.Text = Resources.StrGenerateCategoriesProgress;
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

                    // The counter is incremented before formatting, so the progress text reads 1
                    // of N for the first element.
                    string info = String.Format(Resources.StrProcessingElement2, ++counter, count);
                    m_oCallback.SetText(info);
                    m_oCallback.StepTo(counter);
                    Application.DoEvents();
                }

                string categoryName = GenericCategory;
                if(element.Category != null)
                    categoryName = element.Category.Name;

                m_oCategorySet.AddCategory(categoryName);
            }

            return true;
        }

        /// <summary>
        /// Builds a row-vector matrix: rows 1 to 3 are the X, Y and Z basis vectors, row 4 is the
        /// origin, and the fourth column stays at identity. A translation by (5,0,0) sets only M41
        /// to 5. With this layout, A *= B applies A first and then B.
        /// </summary>
        protected BBMatrix44 GetTransformationMatrix(Transform transform)
        {
            BBMatrix44 oReturn = BBMatrix44.Identity;

            oReturn.M11 = transform.BasisX.X;
            oReturn.M12 = transform.BasisX.Y;
            oReturn.M13 = transform.BasisX.Z;

            oReturn.M21 = transform.BasisY.X;
            oReturn.M22 = transform.BasisY.Y;
            oReturn.M23 = transform.BasisY.Z;

            oReturn.M31 = transform.BasisZ.X;
            oReturn.M32 = transform.BasisZ.Y;
            oReturn.M33 = transform.BasisZ.Z;

            oReturn.M41 = transform.Origin.X;
            oReturn.M42 = transform.Origin.Y;
            oReturn.M43 = transform.Origin.Z;

            return oReturn;
        }


        /// <summary>
        /// When RemoveCharacters is on, deletes every character outside U+0020 to U+007F, which
        /// removes tabs, line breaks and all non-ASCII letters, so "béton" becomes "bton".
        /// Otherwise the text is returned unchanged. XML escaping of attribute values is left to
        /// XmlWriter in GenerateMetadata.
        /// </summary>
        protected string EscapeXMLEntities(string inputString)
        {
            if (m_oTDSettings == null || !m_oTDSettings.RemoveCharacters)
                return inputString;

            inputString = Regex.Replace(inputString, @"[^\u0020-\u007F]", "");

            return inputString;
        }

        /// <summary>
        ///   Generate Meta Data for the U3D object uisng the any Revit Element
        /// </summary>
        /// <param name="element"> A revit converted Element </param>
        /// <returns>XML String format</returns>
        protected string GenerateMetadata(Element element, bool type = false)
        {
            // Returns an XML fragment without a declaration: one namespace element holding one
            // item element, with name and value attributes, per parameter. An empty string is
            // returned when properties are off, the element is null, no item was written, or any
            // step threw.
            string document = string.Empty;

            if (!m_bExportProperties || element == null)
                return document;

            try
            {
                using (StringWriter stringwriter = new StringWriter())
                {
                    int parameterCounter = 0;

                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.OmitXmlDeclaration = true;
                    using (XmlWriter writer = XmlWriter.Create(stringwriter, settings))
                    {
                        writer.WriteStartElement("namespace");
                        writer.WriteAttributeString("name", "Mirilix Revit PDF Plugin");
                        string paramName = String.Empty;
                        string paramValue = String.Empty;

                        //Where to get properties from: instance or type
                        if (!type)
                        {
                            // Instance branch: one item per parameter with a non-empty definition
                            // name, followed by one item carrying the element ID.
                            var elementParam = element.Parameters;
                            if (elementParam != null)
                            {
                                paramName = String.Empty;
                                paramValue = String.Empty;

                                foreach (Parameter parameter in elementParam)
                                {
                                    paramName = string.Empty;
                                    if (parameter.Definition != null)
                                    {
                                        paramName = parameter.Definition.Name;
                                    }
                                    if (!String.IsNullOrEmpty(paramName))
                                    {
                                        paramValue = String.Empty;
                                        if (parameter.StorageType == StorageType.ElementId)
                                        {
                                            // ElementId parameters show the name of the element
                                            // they refer to, or an empty value when that element
                                            // is not found.
                                            Element theElement = element.Document.GetElement(parameter.AsElementId());
                                            if (theElement != null)
                                            {
                                                paramValue = theElement.Name;
                                            }
                                        }
                                        else
                                        {
                                            // The formatted value with units is preferred. The raw
                                            // string is used when that is null or empty, and a
                                            // null result becomes an empty value.
                                            paramValue = parameter.AsValueString();
                                            if (String.IsNullOrEmpty(paramValue))
                                                paramValue = parameter.AsString();
                                        }

                                        if (paramValue == null)
                                            paramValue = String.Empty;

                                        writer.WriteStartElement("item");
                                        writer.WriteAttributeString("name", EscapeXMLEntities(paramName));
                                        writer.WriteAttributeString("value", EscapeXMLEntities(paramValue));
                                        writer.WriteEndElement();
                                        parameterCounter++;
                                    }
                                }
                            }

                            //Add element ID to the params
                            try
                            {
                                paramName = Resources.StrElementID;
                                // Any failure while writing the ID item is ignored, so the rest of
                                // the fragment is kept.
                                int elementId = element.Id.IntegerValue;
                                paramValue = elementId.ToString();

                                writer.WriteStartElement("item");
                                writer.WriteAttributeString("name", EscapeXMLEntities(paramName));
                                writer.WriteAttributeString("value", EscapeXMLEntities(paramValue));
                                writer.WriteEndElement();
                                parameterCounter++;
                            }
                            catch { }

                        }
                        else
                        {
                            // Type branch: the parameters of the element's type. When the lookup
                            // does not yield an ElementType, no items are written and the result
                            // is empty.
                            ElementId typeId = element.GetTypeId();
                            ElementType elementType = element.Document.GetElement(typeId) as ElementType;
                            if (elementType != null && elementType.Parameters != null)
                            {
                                foreach (Parameter parameter in elementType.Parameters)
                                {
                                    paramName = string.Empty;
                                    if (parameter.Definition != null)
                                    {
                                        paramName = parameter.Definition.Name;
                                    }
                                    if (!String.IsNullOrEmpty(paramName))
                                    {
                                        paramValue = String.Empty;
                                        if (parameter.StorageType == StorageType.ElementId)
                                        {
                                            Element theElement = element.Document.GetElement(parameter.AsElementId());
                                            if (theElement != null)
                                            {
                                                paramValue = theElement.Name;
                                            }
                                        }
                                        else if (parameter.StorageType == StorageType.Integer)
                                        {
                                            try
                                            {
                                                // Integer and double type parameters are written as
                                                // raw numbers through ToString. Doubles therefore
                                                // appear in Revit internal units and the current
                                                // culture's number format, unlike instance
                                                // parameters, which use the formatted value string.
                                                var intParam = parameter.AsInteger();
                                                paramValue = intParam.ToString();
                                            }
                                            catch { }
                                        }
                                        else if (parameter.StorageType == StorageType.Double)
                                        {
                                            try
                                            {
                                                var doubleParam = parameter.AsDouble();
                                                paramValue = doubleParam.ToString();
                                            }
                                            catch { }
                                        }
                                        else
                                        {
                                            paramValue = parameter.AsValueString();
                                            if (String.IsNullOrEmpty(paramValue))
                                                paramValue = parameter.AsString();
                                        }
                                        if (paramValue == null)
                                            paramValue = String.Empty;

                                        writer.WriteStartElement("item");
                                        writer.WriteAttributeString("name", EscapeXMLEntities(paramName));
                                        writer.WriteAttributeString("value", EscapeXMLEntities(paramValue));
                                        writer.WriteEndElement();
                                        parameterCounter++;
                                    }
                                }
                            }
                        }

                        writer.WriteEndElement();
                    }
                    // Checked after the writer's using block has closed it, so the end tag has
                    // already been flushed into the StringWriter.
                    if (parameterCounter > 0)
                        document = stringwriter.ToString();
                }
            }
            catch (Exception) { }

            return document;
        }


        /// <summary>
        ///   Generate all 3D Objects with the Gernerator
        /// </summary>
        /// <param name="u3d"> U3D to add the new node to </param>
        /// <param name="elements"> Collection of elements </param>
        protected bool Generate3DObjects(U3DFile u3d, ICollection<Element> elements)
        {
            // Walks each element's geometry and feeds it to the Add3DObject overloads. A failure
            // in one element is logged and that element is skipped. Only a cancel stops the pass,
            // setting Result to 2 and returning false; otherwise the method returns true.
            int counter = 0;
            int count = elements.Count;
            if (m_oCallback != null)
            {
                m_oCallback.Text = Resources.StrU3DProgress;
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

                    // Extre garbage collection for larger models
                    if (counter > 0 && counter % 1000==0)
                    {
                        // counter only advances when a progress form exists, so without one this
                        // collection never runs. With one, it runs before elements 1001, 2001 and
                        // so on.
                        GC.Collect();
                    }

                    if (this.m_oCallback != null)
                    {

                        if (this.m_oCallback.DialogResult == DialogResult.Cancel)
                        {
                            this.m_oCallback.Result = 2;
                            return false;
                        }

                      
                        string info = string.Format(Resources.StrProcessingElement, ++counter, count, m_iObjCount);
                        this.m_oCallback.SetText(info);
                        this.m_oCallback.StepTo(counter);
                        Application.DoEvents();
                    }

                    Options tempOptions = new Options();
                    // Host elements use the active view in their geometry options; linked elements
                    // use default options.
                    if (!ProcessingLinkedFiles)
                    {
                        tempOptions.View = m_oActiveView;            //Only set the view if this isn't a linked file     

                    }
                    GeometryElement geoElement = element.get_Geometry(tempOptions);
                    GeometryElement transformedGeoElement = null;
                                        
                    if (geoElement != null)
                    {
                        transformedGeoElement = geoElement.GetTransformed(Transform.Identity);
                    }
                    if (transformedGeoElement == null)
                        continue;

                    string xmlMetaData = GenerateMetadata(element);

                    #region Geometric Primitives
                    foreach (GeometryObject geoObject in transformedGeoElement)
                    {
                        // Reset for every top-level object, so an instance's matrix does not carry
                        // into a following plain mesh or solid.
                        m_oTransformMatrix = BBMatrix44.Identity;
                        if (geoObject is GeometryInstance)
                        {
                            GeometryInstance instance = (geoObject as GeometryInstance);
                            GeometryElement instanceGeometryElement = instance.SymbolGeometry;
                            GeometryElement geoElementTransformed = null;
                            if (instanceGeometryElement != null)
                            {
                                geoElementTransformed = instanceGeometryElement.GetTransformed(Transform.Identity);
                            }

                            if (geoElementTransformed != null)
                            {
                                // apply transform
                                Transform currentTransform = instance.Transform;
                                // The link transform is applied after the instance transform,
                                // which places the symbol geometry inside the link's placement.
                                // For the host model the result is the instance transform alone.
                                currentTransform = m_oCurrentTransform.Multiply(currentTransform);

                                // Meshes and solids at this first level get no matrix of their
                                // own, so Insert3DObject falls back to this value. It must stay
                                // unchanged until the inserts after this loop.
                                m_oTransformMatrix = GetTransformationMatrix(currentTransform);

                                // pariantObject collects the pieces of this instance. In
                                // SplitObjectOnMaterial mode the solid overload starts it, because
                                // a parent geometry object is given. A mesh added while there is
                                // no parent yet is inserted at once and leaves it null.
                                Revit3DObject pariantObject = null;
                                IEnumerator<GeometryObject> geomEnumerator = geoElementTransformed.GetEnumerator();
                                foreach (GeometryObject geomObjInstance in geoElementTransformed)
                                {
                                    //meshes and solids 
                                    if (geomObjInstance is Mesh)
                                    {
                                        pariantObject = Add3DObject(element, (Mesh)geomObjInstance, u3d, geoObject, pariantObject);
                                    }
                                    else if (geomObjInstance is GeometryInstance)
                                    {
                                        Transform currentTransformSub = (geomObjInstance as GeometryInstance).Transform;
                                        BBMatrix44 matrixSub = GetTransformationMatrix(currentTransformSub);
                                        // Row-vector composition: the nested transform is applied
                                        // first, then the outer instance transform, which already
                                        // includes the link transform.
                                        matrixSub *= m_oTransformMatrix;

                                        GeometryInstance instSub = (geomObjInstance as GeometryInstance);
                                        GeometryElement instanceGeometryElementSub = instSub.SymbolGeometry;
                                        GeometryElement geoElementTransformedSub = null;
                                        if (instanceGeometryElementSub != null)
                                        {
                                            geoElementTransformedSub = instanceGeometryElementSub.GetTransformed(Transform.Identity);
                                        }
                                        if (geoElementTransformedSub != null)
                                        {
                                            foreach (GeometryObject geomObjInstanceSub in geoElementTransformedSub)
                                            {
                                                if (geomObjInstanceSub is Mesh)
                                                {
                                                    // Pieces from nested instances carry the combined
                                                    // matrix, so Insert3DObject uses it instead of the
                                                    // fallback.
                                                    pariantObject = Add3DObject(element, (Mesh)geomObjInstanceSub, u3d, geomObjInstance, pariantObject, matrixSub);
                                                }
                                                else if (geomObjInstanceSub is Solid)
                                                {
                                                    pariantObject = Add3DObject(element, (Solid)geomObjInstanceSub, u3d, geomObjInstance, pariantObject, matrixSub);
                                                }
                                                else if (geomObjInstanceSub is GeometryInstance)
                                                {
                                                    // Deeper nesting is handled recursively, and an
                                                    // exception there drops only that branch.
                                                    try { pariantObject = RecurseElementParsing(geomObjInstanceSub as GeometryInstance, element, geomObjInstance, u3d, pariantObject, matrixSub); }
                                                    catch { }
                                                }
                                            }
                                        }


                                    }
                                    else if (geomObjInstance is Solid)
                                    {
                                        pariantObject = Add3DObject(element, geomObjInstance, u3d, geoObject, pariantObject);
                                    } 


                                }
                                // A parent with several children is inserted as type and group
                                // nodes. A lone child is detached and inserted on its own, so no
                                // group node is made for a single piece. A parent with no children
                                // adds nothing.
                                if (pariantObject != null && pariantObject.Children.Count > 1)
                                {
                                    Insert3DObject(u3d, pariantObject, null);
                                }
                                else if (pariantObject != null && pariantObject.Children.Count == 1)
                                {
                                    // remove parent
                                    pariantObject.Children[0].Parent = null;
                                    Insert3DObject(u3d, pariantObject.Children[0], null);
                                }


                                                
                            }
                        }
                        else if (geoObject is Mesh)
                        {
                            // Plain top-level meshes are inserted as soon as they are found, using
                            // the identity matrix set above.
                            Add3DObject(element, (Mesh)geoObject, u3d, geoObject, null);
                        }
                        else if (geoObject is Solid)
                        {
                            // This overload adds the link transform to top-level solids while
                            // linked models are processed.
                            Add3DObject(element, geoObject, u3d);
                        }
                        else if (geoObject is PolyLine && m_bExportPolyLines)
                        {
                            // Polylines are exported only when ExportPolyLines is on, and each is
                            // inserted as soon as it is found.
                            Add3DObject(element, (PolyLine)geoObject, u3d, geoObject, null);
                        }
                      
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err("Generate3DObjects failed", null, ex);
                }
            }

            PushbuttonPub.log.Debug("Generate3DObjects", "Done processing elements.");

            return true;
        }
            
        /// <summary>
        /// Walks one nested geometry instance, adding its meshes and solids to parentObject and
        /// recursing into deeper instances. It creates parentObject from the element when null, and
        /// returns it, possibly with more children.
        /// </summary>
        protected Revit3DObject RecurseElementParsing(GeometryInstance geometryInstance, Element element, GeometryObject geoObject,
                                                         U3DFile u3d, Revit3DObject parentObject, BBMatrix44 parentMatrix)
        {
            if (parentObject == null)
            {
                string categoryName = GenericCategory;
                if (element.Category != null)
                    categoryName = element.Category.Name;
                string name = element.Name;

                parentObject = new Revit3DObject(name, categoryName, element);
            }

            GeometryElement element2 = geometryInstance.SymbolGeometry;
            GeometryElement transformedGeoElement2 = element2.GetTransformed(Transform.Identity);

            Transform currentTransform = geometryInstance.Transform;
            BBMatrix44 matrixSub = GetTransformationMatrix(currentTransform);

            // Accumulates nested transforms. Meshes and solids added here are passed the
            // accumulated matrix.
            matrixSub *= parentMatrix;
            foreach (GeometryObject geomObjInstanceSub in transformedGeoElement2)
            {
                if (geomObjInstanceSub is Mesh)
                {
                    parentObject = Add3DObject(element, (Mesh)geomObjInstanceSub, u3d, geoObject, parentObject, matrixSub);
                }
                else if (geomObjInstanceSub is GeometryInstance)
                {
                    parentObject = RecurseElementParsing(geomObjInstanceSub as GeometryInstance, element, geomObjInstanceSub, u3d, parentObject, matrixSub);
                }
                else if (geomObjInstanceSub is Solid)
                {
                    parentObject = Add3DObject(element, geomObjInstanceSub, u3d, geoObject, parentObject, matrixSub);
                }

            }
            return parentObject;
        }

        protected void Reset()
        {
            m_iObjCount = 0;
            m_oMatterialDescription = new Dictionary<String, int>();
            m_oCategorySet = new Revit3DCategorySet();
        }

        /// <summary>
        /// Material cache keyed by integer element ID. Null means it is built on the next lookup.
        /// </summary>
        private Hashtable m_oMaterialMap;

        /// <summary>
        /// Fills the cache with every Material of m_oCurrentDocument, or of the active document
        /// when that is null.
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

            FilteredElementIterator itor = collector.OfClass(typeof(Material)).GetElementIterator();
            itor.Reset();

            while (itor.MoveNext())
            {
                Material material = itor.Current as Material;
                if (material == null)
                {
                    continue;
                }
                m_oMaterialMap.Add(material.Id.IntegerValue, material);

            }
        }

        /// <summary>
        /// Hashtable returns null for an absent key, so an unknown ID, including -1, gives a null
        /// material rather than an exception.
        /// </summary>
        protected Autodesk.Revit.DB.Material GetMaterial(ElementId materialElementId)
        { 
 	        if(m_oMaterialMap == null){
                GetAllMaterials();
            }
            return (Material)m_oMaterialMap[materialElementId.IntegerValue];
        }

        protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject)
        {
            return Add3DObject(element, geoObject, null);
        }

        protected Material GetMaterial(Element element, Face face)
        {
            // A face with material ID -1 takes its category's material when there is one.
            // Otherwise the cache lookup runs, and it yields null for -1.
            if (face.MaterialElementId.IntegerValue == -1 && element.Category != null && element.Category.Material != null)
            {
                return (element.Category.Material);
            }

            return GetMaterial(face.MaterialElementId);
        }

        protected Material GetMaterial(Element element, Autodesk.Revit.DB.Mesh mesh)
        {
            if (mesh == null)
            {
                return null;
            }
            // Same rule as for faces; a null mesh gives a null material.
            if (mesh.MaterialElementId.IntegerValue == -1 && element.Category != null && element.Category.Material != null)
            {
                return (element.Category.Material);
            }

            return GetMaterial(mesh.MaterialElementId);
        }	
        
        protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject, U3DFile u3d)
        {
            // Top-level linked solids have no instance matrix, so the link transform is stored in
            // m_oTransformMatrix for Insert3DObject to fall back on. It stays there until the next
            // top-level object resets it.
            if (m_oTransformMatrix.IsIdentity() && ProcessingLinkedFiles)
            {
                Transform currentTransform = Transform.Identity;
                currentTransform = m_oCurrentTransform.Multiply(currentTransform);
                m_oTransformMatrix = GetTransformationMatrix(currentTransform);
            }
            return Add3DObject(element, geoObject, u3d, null, null);
        }

        protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            // An identity matrix means the object gets no matrix of its own, and Insert3DObject
            // uses m_oTransformMatrix instead.
            BBMatrix44 transformationMatrix = BBMatrix44.Identity;
            return Add3DObject(element, geoObject, u3d, parentGeoObject, parentObject, transformationMatrix);
        }

        protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject, BBMatrix44 transformationMatrix)
        {
            // Only solids are handled here; any other geometry returns null.
            Solid solid = geoObject as Solid;
            if (solid == null)
            {
                return null;
            }

            string category = GenericCategory;
            if(element.Category != null)
                category = element.Category.Name;
            string name = element.Name;

            string finalName = name;

            int objCount = 0;
            // OnePartObject: all faces go into one object, whose color, transparency and material
            // come from the first face that has a material. The object is inserted at once,
            // ignoring any parent, and the method returns null.
            if (CreationStrategy == ObjectCreationStrategy.OnePartObject)
            {
                Revit3DObject obj = new Revit3DObject(finalName, category, element);

                if (!transformationMatrix.IsIdentity())
                    obj.TransformMatrix = transformationMatrix;

                FaceArray faces = solid.Faces;
                foreach (Face face in faces)
                {
                    Mesh mesh = face.Triangulate();
                    obj.Meshes.Add(mesh);
                    if (obj.ObjectMaterial == null)
                    {
                        Material material = GetMaterial(element, face);
                        if (material != null)
                        {
                            obj.ObjectColor = material.Color;
                            obj.Transparency = material.Transparency;
                            obj.ObjectMaterial = material;
                        }
                    }
                }
                //Set a default color if one isn't set
                if (obj.ObjectMaterial == null)
                {
                    // 128 per channel, about 0.502 once converted in AttachShaderModifier.
                    obj.ObjectColor = new Color(128,128,128);
                }

                if (u3d != null)
                {
                    Insert3DObject(u3d, obj, null);
                }
                return null;
            }
            if (CreationStrategy == ObjectCreationStrategy.SplitObjectOnMaterial)
            {
                // A parent is only created for solids inside a geometry instance, so that all
                // pieces of that instance can be grouped later.
                if (parentObject == null && parentGeoObject != null)
                {
                    parentObject = new Revit3DObject(finalName, category, element);
                }
                Revit3DObject obj = new Revit3DObject(finalName, category, element);
                if (!transformationMatrix.IsIdentity())
                    obj.TransformMatrix = transformationMatrix;

                Dictionary<string, List<Face>> faceDictionary = new Dictionary<string, List<Face>>();

                FaceArray faces = solid.Faces;
                foreach (Face face in faces)
                {
                    // Faces split into regions are grouped region by region, and continue skips
                    // the whole face so it is not added twice.
                    IList<Face> faceRegions = face.GetRegions();
                    if (faceRegions != null && faceRegions.Count > 0)
                    {
                        foreach (Face faceSub in faceRegions)
                        {
                            var material = GetMaterial(element, faceSub);
                            string matHash = string.Empty;
                            if (material != null)
                            {
                                // Faces are grouped by a text key of their material color in red,
                                // blue, green order, with an empty key for no material. Red 255,
                                // green 0, blue 10 gives "255-10-0", and two materials with the
                                // same color fall into one group.
                                matHash = material.Color.Red + "-" + material.Color.Blue + "-" + material.Color.Green;
                            }
                            if (!faceDictionary.ContainsKey(matHash))
                            {
                                faceDictionary[matHash] = new List<Face>();
                            }

                            List<Face> faceSubList = null;
                            faceSubList = faceDictionary[matHash];
                            faceSubList.Add(faceSub);
                        }
                        continue;
                    }

                    Material material2 = GetMaterial(element, face);

                    string matHash2 = string.Empty;
                    if (material2 != null)
                    {
                        matHash2 = material2.Color.Red + "-" + material2.Color.Blue + "-" + material2.Color.Green;
                    }
                    if (!faceDictionary.ContainsKey(matHash2))
                    {
                        faceDictionary[matHash2] = new List<Face>();
                    }
                    List<Face> faceList2 = null;
                    faceList2 = faceDictionary[matHash2];
                    faceList2.Add(face);

                }
                // No faces means there is nothing to add, and the parent is returned unchanged.
                int keyCount = faceDictionary.Keys.Count;
                if (keyCount == 0)
                {
                    return parentObject;
                }
                if (keyCount == 1)
                {
                    string colorKey = faceDictionary.Keys.First();
                    List<Face> faceList = faceDictionary[colorKey];
                    foreach (Face face in faceList)
                    {
                        Mesh mesh = face.Triangulate();
                        obj.Meshes.Add(mesh);
                    }
                    if (obj.Meshes.Count == 0)
                    {
                        return parentObject;
                    }
                    // A non-empty key only arises from a face with a material, so in that case the
                    // first face's material is present.
                    Material material3 = GetMaterial(element, faceList[0]);

                    if (colorKey != string.Empty)
                    {
                        obj.ObjectColor = material3.Color;
                        obj.Transparency = material3.Transparency;
                        obj.ObjectMaterial = material3;
                    }
                    else
                    {
                        //Add a default Color when one isn't set in Revit
                        obj.ObjectColor = new Color(128,128,128);
                    }
                }
                else if (keyCount > 1)
                {
                    // With several colors, obj keeps no meshes of its own and gets one child per
                    // color, named after that color's material or left empty. Insert3DObject then
                    // turns obj into a group of those children.
                    foreach (string key in faceDictionary.Keys)
                    {
                        string matName = String.Empty;
                        List<Face> faceList = faceDictionary[key];
                        Material tempMaterial = GetMaterial(element, faceList[0]);
                        if(tempMaterial != null)
                        {
                            matName = tempMaterial.Name;
                        }

                        Revit3DObject subObject = new Revit3DObject(matName, category, element);
                        if (key != string.Empty)
                        {
                            if (tempMaterial != null)
                            {
                                subObject.ObjectColor = tempMaterial.Color;
                                subObject.Transparency = tempMaterial.Transparency;
                                subObject.ObjectMaterial = tempMaterial;
                            }
                            else
                            {
                                //Add a default Color when one isn't set in Revit
                                subObject.ObjectColor = new Color(128,128,128);
                            }
                        }
                        else
                        {
                            //Add a default Color when one isn't set in Revit
                            subObject.ObjectColor = new Color(128,128,128);
                        }
                        foreach (Face face2 in faceList)
                        {
                            Mesh mesh2 = face2.Triangulate();
                            subObject.Meshes.Add(mesh2);
                        }
                        // Children without meshes are dropped.
                        if(subObject.Meshes.Count != 0)
                            obj.Children.Add(subObject);
                    }
                }

                // With a parent, obj becomes its child and is inserted later with the rest.
                // Otherwise it is inserted now and null is returned.
                if (parentObject != null)
                {
                    parentObject.Children.Add(obj);
                    obj.Parent = parentObject;
                    return parentObject;
                }

                if (u3d != null)
                {
                    this.Insert3DObject(u3d, obj, null);
                }
                return parentObject;
            }
            return parentObject;
        }

        /// <summary>
        /// Wraps one polyline in an object colored black. It joins the parent when one is given;
        /// otherwise it is inserted at once.
        /// </summary>
        protected Revit3DObject Add3DObject(Element element, PolyLine polyLine, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            string category = GenericCategory;
            if (element.Category != null)
                category = element.Category.Name;
            string name = element.Name;

            string finalName = name;

            Revit3DObject obj = new Revit3DObject(finalName, category, element);

            if (obj.PolyLines == null)
                obj.PolyLines = new List<PolyLine>();
            obj.PolyLines.Add(polyLine);

            //Default color for the lines
            obj.ObjectColor = new Color(0,0,0);

            if (parentObject != null)
            {
                parentObject.Children.Add(obj);
                obj.Parent = parentObject;
                return parentObject;
            }

            if (u3d != null)
            {
                Insert3DObject(u3d, obj, null);
            }
          
            return parentObject;
            
        }

        protected Revit3DObject Add3DObject(Element element, Mesh mesh, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            BBMatrix44 tempMatrix = BBMatrix44.Identity;
            return Add3DObject(element, mesh, u3d, parentGeoObject, parentObject, tempMatrix);
        }

        /// <summary>
        /// Wraps one mesh in an object with its material's color and transparency, or grey when
        /// there is no material. It joins the parent when one is given and returns that parent.
        /// Otherwise it is inserted at once and null is returned, leaving callers without a parent.
        /// </summary>
        protected Revit3DObject Add3DObject(Element element, Mesh mesh, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject, BBMatrix44 transformatinoMatrix)
        {
            string category = GenericCategory;
            if (element.Category != null)
                category = element.Category.Name;
            string name = element.Name;

            string finalName = name;

            Revit3DObject obj = new Revit3DObject(finalName, category, element);

            // An identity matrix leaves the object's own matrix untouched, so Insert3DObject uses
            // m_oTransformMatrix.
            if (!transformatinoMatrix.IsIdentity())
                obj.TransformMatrix = transformatinoMatrix;
            obj.Meshes.Add(mesh);
            Material material = GetMaterial(element, mesh);
            if (material != null)
            {
                obj.ObjectColor = material.Color;
                obj.Transparency = material.Transparency;
                obj.ObjectMaterial = material;
            }
            else
            {
                //Add a default Color when one isn't set in Revit
                obj.ObjectColor = new Color(128,128,128);
            }

            if (parentObject != null)
            {
                parentObject.Children.Add(obj);
                obj.Parent = parentObject;
                return parentObject;
            }

            if (u3d != null)
            {
                Insert3DObject(u3d, obj, null);
            }
           
            return parentObject;
        }


        #endregion
    }
}
