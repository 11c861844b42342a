/*
 * Exports the elements visible in the active Revit 3D view to a U3D file, optionally followed by
 * clipboard or PDF post-processing. GenerateU3DFileStub moves the work onto the progress form's
 * thread through GenerateU3DEvent. GenerateU3DFile then builds the camera, one group node per
 * category, and calls Generate3DObjects. That walk turns each element's meshes, solids and
 * polylines into Revit3DObject trees through the Add3DObject overloads, which pass finished trees
 * to Insert3DObject to emit type nodes, instance nodes, model resources and shaders.
 * GenerateMetadata fills m_sMetadata and the next node that attaches it clears it, m_oNamesList
 * keeps node names unique, m_oTransformMatrix carries the current geometry-instance transform, and
 * m_iObjCount numbers material and shader-modifier names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Text.RegularExpressions;

using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.BooleanOps;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.Redline;
using SelviDex;
using Mirilix.Core.Utilities.GUI;

using Mirilix.WelvoDor.Properties;
using System.Xml;

namespace Mirilix.WelvoDor.U3D
{
    public class Revit3DModel
    {
        /// <summary>
        /// Signature of the export entry point: output path and post-processing mode, where
        /// GenerateU3DFile handles 1 as PDF and 2 as clipboard. The result tells whether the export
        /// finished.
        /// </summary>
        internal delegate bool GenerateU3DDelegate(string outputFileName, int postprocessing);

        // Invoked on the thread of the progress form.
        internal event GenerateU3DDelegate GenerateU3DEvent;  

        /// <summary>
        /// Filled by GenerateCategoriesFromElements. Insert3DObject reads it to decide whether an
        /// object's category becomes its type node's parent or GenericCategory is used instead.
        /// </summary>
        public Revit3DCategorySet CategorySet //	Categories of the objects in the Revit document.
        {
            get { return this.m_oCategorySet; }
        }

        /// <summary>
        /// Chooses how Add3DObject turns a solid into objects: SplitObjectOnMaterial groups faces
        /// by material colour into child objects, and SimpleObjectsNoLoops emits one flat object
        /// per solid.
        /// </summary>
        public ObjectCreationStrategy CreationStrategy
        {
            get { return this.m_eCreationStrategy; }
            set { this.m_eCreationStrategy = value; }
        }

        /// <summary>
        /// Used for elements whose Category is null and as the type-node parent when an object's
        /// category is missing from CategorySet; when present, its group node is added after all
        /// other category nodes.
        /// </summary>
        public static string GenericCategory = Resources.StrGenericCategory;    // Name for the category of the objects with no category
        /// <summary>
        /// Substituted by AddTypeNode when a type node would otherwise get an empty name;
        /// Insert3DObject uses "-" instead for empty instance names.
        /// </summary>
        public static string EMPTY_NAME = " ";                                  // Name for the objects with no name

        /// <summary>
        /// Defaults for the three export switches; the constructor overwrites all three with the
        /// values loaded from ThreeDSettings.
        /// </summary>
        protected bool m_bUseSectionBox = true;
        protected bool m_bExportPolyLines = true;
        protected bool m_bExportProperties = true;
        /// <summary>
        /// Not loaded from settings, so it stays SplitObjectOnMaterial unless CreationStrategy is
        /// set before the export runs.
        /// </summary>
        protected ObjectCreationStrategy m_eCreationStrategy = ObjectCreationStrategy.SplitObjectOnMaterial;

        protected Revit3DCategorySet m_oCategorySet;	            //	Categories of the objects in the Revit document
        /// <summary>
        /// Count of model resources written so far, line sets and meshes alike. It is embedded in
        /// material and shader-modifier names, is incremented only after a resource is added, and
        /// drives the periodic garbage collection in Generate3DObjects.
        /// </summary>
        protected int m_iObjCount;		                            //	Number of the exported objects
        /// <summary>
        /// Maps each base name to how many repeats it has had, so GetName and AddTypeNode can
        /// append " - n". Type nodes, instance nodes and the "Default" view node all share this one
        /// table.
        /// </summary>
        protected Dictionary<string, int> m_oNamesList = new Dictionary<string, int>();                   //	List of the object names
        /// <summary>
        /// Key is the red-green-blue-opacity string of a material's float values; value is the
        /// shader index. Objects with identical colour and opacity therefore share one material and
        /// one shader.
        /// </summary>
        protected Dictionary<string, int> m_oMatterialDescription = new Dictionary<string, int>(); //	List of unique matterials
        protected UIApplication m_oRevitApp;
        private ThreeDSettings m_oTDSettings;
        /// <summary>
        /// Set by GenerateU3DFile before any geometry is read; Insert3DObject reads its section box
        /// for every mesh object, so it must be non-null by then.
        /// </summary>
        protected View3D m_oActiveView;                             //	The exported 3D view
        /// <summary>
        /// Hand-off buffer between GenerateMetadata and Insert3DObject. Whichever node attaches it
        /// sets it back to null, so the same XML is never attached twice.
        /// </summary>
        protected string m_sMetadata;                               //	Metadata of the object being inserted
        /// <summary>
        /// Inverted look-at matrix built in GenerateU3DFile and copied into the parent record of
        /// the "Default" view node.
        /// </summary>
        protected BBMatrix44 m_oCameraToWorld = BBMatrix44.Identity;

        /// <summary>
        /// Transform of the geometry instance currently being walked in Generate3DObjects, reset to
        /// identity for every top-level geometry object. Insert3DObject falls back to it when an
        /// object carries an identity TransformMatrix.
        /// </summary>
        private BBMatrix44 m_oTransformMatrix = BBMatrix44.Identity;
        /// <summary>
        /// Key is the object name plus " - " plus its category, so every object of that name and
        /// category hangs under one shared type node. The pair stores the unique node name chosen
        /// for that type and the node itself.
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, U3DBlockModelNode>> m_oTypeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
            // Type name match to node name and the node itself to group common family type instances but differing with no parameters together.

        private IProgressCallback m_oCallback;        // Progress report for export.

        /// <summary>
        /// Initializes a new instance of the Revit3DModel class.
        /// </summary>
        /// <param name="uiRevitApp">The parent UIApplication.</param>
        public Revit3DModel(UIApplication uiRevitApp)
        {
            // Reset creates the category set and material cache and zeroes the object count before
            // any export can run.
            UIApplication app = uiRevitApp;
            Reset();

            m_oRevitApp = app;
            // GenerateU3DFileStub raises this event through Form.Invoke, so this subscription is
            // what runs GenerateU3DFile on the progress form's thread. It is the only handler
            // added here, so the Invoke result is its return value.
            this.GenerateU3DEvent += new GenerateU3DDelegate(this.GenerateU3DFile);

            // Loaded settings replace the field defaults for section box, polyline and property
            // export; UseRevitID and RemoveCharacters are read later from m_oTDSettings directly.
            this.m_oTDSettings = new ThreeDSettings();
            this.m_oTDSettings.Load();
            this.m_bUseSectionBox = m_oTDSettings.UseSectionBox;
            this.m_bExportPolyLines = m_oTDSettings.ExportPolyLines;
            this.m_bExportProperties = m_oTDSettings.ExportProperties;
        }

        /// <summary>
        /// Returns a node name unique within m_oNamesList. The name is first filtered by
        /// EscapeXMLEntities and, with UseRevitID on, suffixed with StrID plus the element id. A
        /// first use comes back unchanged; each repeat gets " - n" from the incremented counter.
        /// With UseRevitID off, three uses of "Door" yield "Door", "Door - 1" and "Door - 2".
        /// </summary>
        public string GetName(string name, Autodesk.Revit.DB.Element element)
        {
            name = EscapeXMLEntities(name);
            if (element != null && this.m_oTDSettings != null && this.m_oTDSettings.UseRevitID)
            {
                name = name + Resources.StrID + element.Id.IntegerValue;
            }

            if (this.m_oNamesList.ContainsKey(name)) // name is already used
            {
                this.m_oNamesList[name] += 1;
                return name + " - " + this.m_oNamesList[name];
            }
            // The stored count is what the next repeat increments. A stored 0 makes the first
            // repeat " - 1", while 1 (UseRevitID on, or no settings) makes it " - 2". Only the
            // base name is recorded, never the suffixed result.
            int val = 1;
            if (this.m_oTDSettings != null && !this.m_oTDSettings.UseRevitID)
            {
                val = 0;
            }
            this.m_oNamesList.Add(name, val);
            return name;
        }

        /// <summary>
        /// Remove the non-ASCII characters from the input string when the settings ask for it.
        /// </summary>
        /// <param name="inputString">Input string that may contain non-ASCII characters.</param>
        /// <returns>The input string, without non-ASCII characters if removing them is enabled.</returns>
        protected string EscapeXMLEntities(string inputString)
        {
            // With no settings, or RemoveCharacters off, the input is returned untouched.
            if (this.m_oTDSettings == null || !this.m_oTDSettings.RemoveCharacters)
                return inputString;

            // Drops every character outside U+0020 to U+007F, which also removes tabs and line
            // breaks. For example, "Mur béton" followed by a newline becomes "Mur bton".
            inputString = Regex.Replace(inputString, @"[^\u0020-\u007F]", "");
            return inputString;
        }

        /// <summary>
        /// Add the shader node to the U3D file, in case of same color and transparency parameters multiple objects will refer to the same shader instance.
        /// </summary>
        /// <param name="u3d">A pointer to a U3DFile object to generate U3D data.</param>
        /// <param name="newModelNode">The node to add.</param>
        /// <param name="obj">Revit3DObject represents a Revit element or an inner object (for example, one of the layers of a compound wall).</param>
        /// <returns>The shaderID of the created or detected shader node.</returns>
        protected int AttachShaderModifier(U3DFile u3d, U3DBlockModelNode newModelNode, Revit3DObject obj, out BBColor4 diffuseColor)
        {
            // Material node
            U3DBlockMaterialResource materialNode = U3DBlockMaterialResource.GetDefault(null);

            // ID like material_0
            materialNode.SetName("material_" + this.m_iObjCount);

            // Objects without a colour get mid grey and keep the opacity of the default material
            // resource; only coloured objects derive an opacity from Transparency.
            if (obj.ObjectColor == null)
            {
                materialNode.DiffuseColor = new BBColor4(0.5F, 0.5F, 0.5F);
            }
            else
            {
                // Revit colour bytes map to 0–1, and Transparency, a percentage, maps to opacity.
                // Colour (255, 128, 0) with transparency 25 gives diffuse (1.0, 0.502, 0.0) and
                // opacity 0.75.
                float Red = (float)obj.ObjectColor.Red / 255.0F;
                float Green = (float)obj.ObjectColor.Green / 255.0F;
                float Blue = (float)obj.ObjectColor.Blue / 255.0F;
                materialNode.DiffuseColor = new BBColor4(Red, Green, Blue);
                materialNode.Opacity = 1.0F - ((float)obj.Transparency) / 100.0F;
            }
            
            // Handed back so Insert3DObject can give every line-set position the same colour as
            // this material.
            diffuseColor = materialNode.DiffuseColor;
            // Obtain the id of the new shader node
            int newShaderID = 0;

            // The dedup key is built from the converted float channels and opacity, so two objects
            // share a shader only when all four values match exactly.
            string strMatDes = materialNode.DiffuseColor.Red + "-" + materialNode.DiffuseColor.Green + "-" + materialNode.DiffuseColor.Blue + "-" + materialNode.Opacity;
            // A new colour/opacity pair gets a fresh material and shader. Its index is the
            // material palette count minus one, read before this material is added, so with n
            // entries already present it becomes n - 1.
            if (!this.m_oMatterialDescription.ContainsKey(strMatDes))
            {
                // The ID of the New matterial, based on the unique materialResourceCount value.
                newShaderID = u3d.MaterialResourcePalette.Count - 1;
                this.m_oMatterialDescription.Add(strMatDes, newShaderID);

                // New material
                u3d.MaterialResourcePalette.Add(materialNode.Name, materialNode);

                // Shader.
                U3DBlockLitTextureShader shaderNode = U3DBlockLitTextureShader.GetDefault(null);
                // The shader name comes from the index, not from m_iObjCount, so every object
                // reusing this entry refers to the same "shader_" name.
                shaderNode.SetName("shader_" + newShaderID);
                shaderNode.SetMaterialName(materialNode.Name);
                u3d.LitTextureShaderResourcePalette.Add(shaderNode.Name, shaderNode);
            }
            else
            {
                // Reused colour: no material or shader is added, and the material node built
                // above, named after m_iObjCount, is not put into the palette.
                newShaderID = this.m_oMatterialDescription[strMatDes];
            }

            // Shader modifier
            U3DBlockShadingModifier shaderModifier = new U3DBlockShadingModifier("shaderModifier_" + this.m_iObjCount, "shader_" + newShaderID);
            // Each model node still gets its own modifier named after m_iObjCount. The name stays
            // distinct because both callers increment the count after every resource.
            newModelNode.ShadingModifier = shaderModifier;

            // Callers store this index plus one as OriginalShadingID.
            return newShaderID;
        }

        /// <summary>
        /// Looks up the shared type node by the object's name and category. It returns null when
        /// none exists yet, which tells callers to call AddTypeNode.
        /// </summary>
        protected KeyValuePair<string, U3DBlockModelNode>? GetTypeNode(Revit3DObject revitObject)
        {
            if (this.m_oTypeNodes == null)
            {
                return null;
            }
            string key = revitObject.Name + " - " + revitObject.Category;

            if (!this.m_oTypeNodes.ContainsKey(key))
            {
                return null;
            }
            KeyValuePair<string, U3DBlockModelNode> val = this.m_oTypeNodes[key];
            return val;
        }

        /// <summary>
        /// Creates and registers the type node for an object. Callers must check GetTypeNode first,
        /// since Dictionary.Add throws on an existing key. The name is made unique through the same
        /// m_oNamesList as GetName, but without EscapeXMLEntities or the Revit-id suffix. The
        /// returned node is neither parented nor added to the U3D file yet.
        /// </summary>
        protected KeyValuePair<string, U3DBlockModelNode>? AddTypeNode(Revit3DObject revitObject)
        {
            if (this.m_oTypeNodes == null)
            {
                this.m_oTypeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
            }
            string key = revitObject.Name + " - " + revitObject.Category;


            //Need to put Revit Id on Family Types. So It can map to the Autocad parts and show something when select Object properties on Autocad.
            string idReq = string.Empty;

            string strNewNodeName = revitObject.Name;

            if (string.IsNullOrEmpty(strNewNodeName))
                strNewNodeName = EMPTY_NAME;

            // Insert3DObject creates the type node before the instance node, so with UseRevitID
            // off a type named "Door" keeps "Door" and its first instance becomes "Door - 1".
            if (this.m_oNamesList.ContainsKey(strNewNodeName)) // name is already used
            {
                this.m_oNamesList[strNewNodeName] += 1;
                idReq = strNewNodeName + " - " + this.m_oNamesList[strNewNodeName];
            }
            else
            {
                int val = 1;
                if (this.m_oTDSettings != null && !this.m_oTDSettings.UseRevitID)
                {
                    val = 0;
                }
                this.m_oNamesList.Add(strNewNodeName, val);
                idReq = strNewNodeName;
            }
                
            // The node id and its second argument are the same unique string, while the map key
            // stays name plus category, so later lookups are unaffected by the suffix.
            U3DBlockModelNode modelNode = new U3DBlockModelNode(idReq, idReq);

            KeyValuePair<string, U3DBlockModelNode> newTypeNode = new KeyValuePair<string, U3DBlockModelNode>(idReq, modelNode);
            this.m_oTypeNodes.Add(key, newTypeNode);
            return newTypeNode;
        }

        /// <summary>
        /// Writes one Revit3DObject into the U3D file, recursing through its children. An object
        /// with children becomes a group node under its type node, and each child is inserted under
        /// that group. A leaf becomes a line-set resource for its polylines and a CLOD mesh
        /// resource for its meshes, each with a model node, optional metadata and a shader
        /// modifier. With parent null, leaf nodes hang under a shared type node whose parent is the
        /// category group node; nested leaves attach directly to the given group name.
        /// </summary>
        protected void Insert3DObject(U3DFile u3d, Revit3DObject obj, string parent)
        {
            // parent != null means this is a child
            if (parent != null)
                parent = EscapeXMLEntities(parent);

            var faceListC = new List<U3DExtTypes.U3DBaseFace>();
            var vertList = new List<BBVector3>();

            // parentType indicates the category so that the annotations can be put on the top level.
            var parentType = parent;
            // For top-level objects the category node name becomes the type node's parent, falling
            // back to GenericCategory when GenerateCategoriesFromElements did not record that
            // category. For nested calls it is the escaped parent name.
            if (string.IsNullOrEmpty(parent)) 
            {
                parentType = GenericCategory;
                if (this.CategorySet.CategoryExists(obj.Category))
                    parentType = obj.Category;
            }

            // One parent with children
            if (obj.Children.Count != 0)
            {
                // ID of the currently iterated object
                var ID = obj.Name;

                var typeID = String.Empty;     
                //  GetTypeNode contain all ID and iterated object class constructor pairs.
                KeyValuePair<string, U3DBlockModelNode>? tryGetTypeNode = GetTypeNode(obj);
                // The first object of a given name and category creates the type node, gives it
                // type-parameter metadata when at top level, and parents it to the category node.
                // Later objects only reuse its name.
                if (!tryGetTypeNode.HasValue)
                {
                    // TypeNode does't contain the currently iterated object.
                    tryGetTypeNode = AddTypeNode(obj);
                    U3DBlockModelNode typeNode = tryGetTypeNode.Value.Value;
                    typeID = tryGetTypeNode.Value.Key;

                    if (string.IsNullOrEmpty(parent))
                        GenerateMetadata(obj.RevitElement, true);

                    // Add metadata
                    if (!string.IsNullOrEmpty(this.m_sMetadata))
                    {
                        string metadata = this.m_sMetadata;
                        U3DMetaData u3dMetaData = new U3DMetaData(metadata);
                        typeNode.AddMetaData(u3dMetaData);
                        this.m_sMetadata = null;
                    }

                    // Set parent to category. For example, Wall"s parent is category "Wall".
                    U3DExtTypes.U3DParentNode typeParent = new U3DExtTypes.U3DParentNode(parentType);
                    typeNode.SetParentNode(typeParent);

                    u3d.NodePalette.Add(typeID, typeNode);
                }
                else
                {
                    typeID = tryGetTypeNode.Value.Key;
                }

                // New node ID of the currently iterated object.
                var newNodeID = this.GetName(ID, obj.RevitElement);
                // The group node sits under the type node, so several instances of one family type
                // appear as siblings beneath it.
                U3DExtTypes.U3DParentNode newParent = new U3DExtTypes.U3DParentNode(typeID); // parent class constructor

                // Group node of the currently iterated object with the created ID and the parent class constructor.
                var newModelGroupNode = new U3DBlockGroupNode(newNodeID, parentType);
                newModelGroupNode.SetParentNode(newParent);
                u3d.NodePalette.Add(newNodeID, newModelGroupNode);

                // Not children of a group
                if (string.IsNullOrEmpty(parent))
                    GenerateMetadata(obj.RevitElement);

                // Add metadata
                if (!string.IsNullOrEmpty(this.m_sMetadata))
                {
                    // Element metadata exists only for top-level objects: it is generated just
                    // above and cleared here, so the recursive children below find nothing to
                    // attach.
                    string metadata = this.m_sMetadata;
                    U3DMetaData u3dMetaData = new U3DMetaData(metadata);
                    newModelGroupNode.AddMetaData(u3dMetaData);
                    this.m_sMetadata = null;
                }

                // Iterated childrens
                for (int z = 0; z < obj.Children.Count; z++)
                {
                    // Children are inserted with this group's unique name as parent, so a child
                    // whose Parent is set is named after the group plus StrElement.
                    Insert3DObject(u3d, obj.Children[z], newNodeID);
                }

                // An object with children contributes no geometry of its own; any meshes or
                // polylines it holds are not written.
                return;
            }
            
            BBMatrix44 objectTransformMatrix = BBMatrix44.Identity;

            // insert polylines
            if (obj.PolyLines != null && obj.PolyLines.Count > 0)
            {
                vertList = new List<BBVector3>();
                foreach (PolyLine pLine in obj.PolyLines)
                {
                    IList<XYZ> coordinates = pLine.GetCoordinates();
                    foreach (XYZ coord in coordinates)
                    {
                        BBVector3 vec = new BBVector3(coord.X, coord.Y, coord.Z);
                        // Turns the point sequence into independent segments of two positions
                        // each. Points A, B, C become A, B, B, C, which are segments AB and BC.
                        if (vertList.Count > 1)
                        {
                            vertList.Add(vertList[vertList.Count - 1]); // opengl madness, duplicate last
                        }
                        vertList.Add(vec);
                    }
                }

                // An odd total is padded with a copy of the last point, so LineCount =
                // PositionCount / 2 covers every position; a lone point A becomes A, A.
                if (vertList.Count % 2 == 1)
                {
                    vertList.Add(vertList[vertList.Count - 1]);
                }

                // add the actual geometry
                var nodeID2 = obj.Name;
                // A child whose Parent is set is named after its parent group plus StrElement
                // rather than its own name.
                if (obj.Parent != null)
                {
                    nodeID2 = parent + Resources.StrElement;
                }

                var finalNodeID2 = nodeID2;
                U3DBlockModelNode finalModelNode2;
                U3DExtTypes.U3DParentNode finalParentNode2;

                // Nested objects attach straight to the given group. Top-level ones go under the
                // shared type node, created here on first use exactly as in the children branch.
                if (parent != null)
                {
                    // Empty names are replaced by "-" before GetName makes them unique.
                    if (string.IsNullOrEmpty(nodeID2))
                    {
                        nodeID2 = this.GetName("-", obj.RevitElement);
                    }
                    else
                    {
                        nodeID2 = this.GetName(nodeID2, obj.RevitElement);
                    }

                    finalNodeID2 = nodeID2;
                    finalModelNode2 = new U3DBlockModelNode(finalNodeID2, nodeID2);
                    finalParentNode2 = new U3DExtTypes.U3DParentNode(parent);
                }
                else
                {
                    var typeID = String.Empty;
                    KeyValuePair<string, U3DBlockModelNode>? tryGetTypeNode = GetTypeNode(obj);
                    if (!tryGetTypeNode.HasValue)
                    {
                        tryGetTypeNode = AddTypeNode(obj);
                        U3DBlockModelNode typeNode = tryGetTypeNode.Value.Value;
                        typeID = tryGetTypeNode.Value.Key;

                        if (string.IsNullOrEmpty(parent))
                            GenerateMetadata(obj.RevitElement, true);

                        if (!string.IsNullOrEmpty(this.m_sMetadata))
                        {
                            string metadata = this.m_sMetadata;
                            U3DMetaData u3dMetaData = new U3DMetaData(metadata);
                            typeNode.AddMetaData(u3dMetaData);
                            this.m_sMetadata = null;
                        }

                        U3DExtTypes.U3DParentNode typeParent = new U3DExtTypes.U3DParentNode(parentType);
                        typeNode.SetParentNode(typeParent);

                        u3d.NodePalette.Add(typeID, typeNode);
                    }
                    else
                    {
                        typeID = tryGetTypeNode.Value.Key;
                    }

                    if (string.IsNullOrEmpty(nodeID2))
                    {
                        nodeID2 = this.GetName("-", obj.RevitElement);
                    }
                    else
                    {
                        nodeID2 = this.GetName(nodeID2, obj.RevitElement);
                    }

                    finalNodeID2 = nodeID2;
                    finalModelNode2 = new U3DBlockModelNode(finalNodeID2, nodeID2);
                    finalParentNode2 = new U3DExtTypes.U3DParentNode(typeID);
                }             

                // For top-level objects the element metadata is regenerated after the type-node
                // step, which may have overwritten or consumed m_sMetadata, and is then attached
                // to this model node.
                if (string.IsNullOrEmpty(parent))
                    GenerateMetadata(obj.RevitElement);

                if (!string.IsNullOrEmpty(this.m_sMetadata))
                {
                    string metadata = this.m_sMetadata;
                    U3DMetaData u3dMetaData = new U3DMetaData(metadata);
                    finalModelNode2.AddMetaData(u3dMetaData);
                    this.m_sMetadata = null;
                }

                finalModelNode2.SetParentNode(finalParentNode2);
                u3d.NodePalette.Add(finalNodeID2, finalModelNode2);

                // An object's own transform wins. An identity one defers to m_oTransformMatrix,
                // which holds the enclosing geometry instance's transform, or identity for
                // top-level geometry.
                objectTransformMatrix = obj.TransformMatrix;
                if (objectTransformMatrix.IsIdentity())
                {
                    objectTransformMatrix = this.m_oTransformMatrix;
                }
                BBVector3[] totalConvertedPositionVertex = vertList.ToArray();
                if (!objectTransformMatrix.IsIdentity())
                {
                    BBVector3.TransformCoordinate(ref totalConvertedPositionVertex, ref objectTransformMatrix);
                }

                int convertPositionCount = totalConvertedPositionVertex.Length;
                BBVector3[] convertPositionVertex = new BBVector3[convertPositionCount];
                for (int i = 0; i < convertPositionCount; i++)
                {
                    convertPositionVertex[i] = new BBVector3(totalConvertedPositionVertex[i].X, totalConvertedPositionVertex[i].Y, totalConvertedPositionVertex[i].Z);
                }

                U3DBlockLineSet modelResource = (U3DBlockLineSet)U3DBlockLineSet.GetDefault(null);
                modelResource.Positions = convertPositionVertex;
                modelResource.PositionCount = (uint)totalConvertedPositionVertex.Length;
                // Each pair of positions forms one line, so 4 positions give 2 lines.
                modelResource.LineSetDescription.LineCount = modelResource.PositionCount / 2;
                modelResource.LineSetDescription.PositionCount = modelResource.PositionCount;
                U3DBlockLineSetContinuation contin = new U3DBlockLineSetContinuation(modelResource, finalNodeID2, convertPositionVertex);
                modelResource.SetContinuation(contin);

                modelResource.SetName(finalNodeID2);

                BBColor4 diffuseColor;
                int shadingID = AttachShaderModifier(u3d, finalModelNode2, obj, out diffuseColor);
                // Every position gets the same diffuse colour returned by AttachShaderModifier,
                // and the colour count equals the position count.
                modelResource.DiffuseColors = new BBColor4[modelResource.PositionCount];
                modelResource.DiffuseColorsList = new List<BBColor4>();
                for (long j = 0; j < (long)modelResource.PositionCount; j++)
                {
                    modelResource.DiffuseColors[j] = diffuseColor;
                    modelResource.DiffuseColorsList.Add(diffuseColor);
                }
                modelResource.LineSetDescription.DiffuseColorCount = modelResource.PositionCount;
                modelResource.DiffuseCount = modelResource.PositionCount;

                // Each line's two colour indices point at its two position indices, so colour i is
                // used for position i.
                foreach (U3DExtTypes.U3DNewLineInfo lineInfo in modelResource.LineInfo)
                {
                    lineInfo.HasDiffuseColors[0] = true;
                    lineInfo.HasDiffuseColors[1] = true;
                    lineInfo.DiffuseColorIndices[0] = lineInfo.FirstPositionIndex;
                    lineInfo.DiffuseColorIndices[1] = lineInfo.SecondPositionIndex;
                }

                var lShadingDesc = new U3DExtTypes.U3DShadingDescription();
                lShadingDesc.Attributes = U3DExtTypes.U3DShadingDescription.ShadingFlags.DiffuseColorsInOrder;
                // OriginalShadingID is the shader index plus one, the same rule the mesh path
                // uses.
                lShadingDesc.OriginalShadingID = (uint)(shadingID + 1);
                modelResource.LineSetDescription.AddShadingDescription(lShadingDesc);

                u3d.ModelResourcePalette.Add(modelResource.Name, modelResource);

                // Incremented after the resource is added, so the next object's material and
                // modifier names differ.
                m_iObjCount++;
            }

            // insert meshes
            {
                // All meshes of one object are merged into a single vertex array and a single
                // index list.
                var meshVec = new List<BBVector3>();
                var faceList = new List<int>();

                foreach (Mesh mesh in obj.Meshes)
                {
                    if (mesh == null)
                        continue;

                    // Triangle indices are local to each mesh, so they are offset by the vertices
                    // already collected. If the first mesh had 4 vertices, triangle (0, 1, 2) of
                    // the second becomes (4, 5, 6).
                    var prevIndex = meshVec.Count();

                    // process vertices first
                    foreach (XYZ v in mesh.Vertices)
                    {
                        BBVector3 vec = new BBVector3(v.X, v.Y, v.Z);
                        meshVec.Add(vec);
                    }

                    // process faces
                    var numTris = mesh.NumTriangles;
                    for (int idx = 0; idx < numTris; idx++)
                    {
                        MeshTriangle tri = mesh.get_Triangle(idx);
                        faceList.Add((int)tri.get_Index(0) + prevIndex);
                        faceList.Add((int)tri.get_Index(1) + prevIndex);
                        faceList.Add((int)tri.get_Index(2) + prevIndex);
                    }
                }
                // Same transform choice as for polylines: the object's own matrix, or the current
                // instance matrix when it is identity.
                objectTransformMatrix = obj.TransformMatrix;
                if (objectTransformMatrix.IsIdentity())
                { 
                    objectTransformMatrix = this.m_oTransformMatrix;
                }

                {
                    BBVector3[] totalConvertedPositionVertex = meshVec.ToArray();
                    if (!objectTransformMatrix.IsIdentity())
                    {
                        BBVector3.TransformCoordinate(ref totalConvertedPositionVertex, ref objectTransformMatrix);
                    }
                    
                    #region Section box

                    View3D activeView = this.m_oActiveView;
                    BoundingBoxXYZ activeViewSectionBox = activeView.SectionBox;
                    // Clipping is considered only when the section-box setting is on, the view has
                    // a box that is enabled, and there are vertices.
                    if (this.m_bUseSectionBox && activeViewSectionBox != null && activeViewSectionBox.Enabled && totalConvertedPositionVertex != null && totalConvertedPositionVertex.Length > 0)
                    {
                        int[] originalFaces = faceList.ToArray();

                        // The box corners are converted to model coordinates with the box
                        // transform, but the mesh is intersected only when that transform is
                        // identity. A rotated or moved box leaves the mesh unclipped.
                        XYZ XYZMin = TransformPoint(activeViewSectionBox.Min, activeViewSectionBox.Transform);
                        XYZ XYZMax = TransformPoint(activeViewSectionBox.Max, activeViewSectionBox.Transform);

                        BBVector3 MeshMaxValue = BBVector3.Zero;
                        BBVector3 MeshMinValue = BBVector3.Zero;
                        if (activeViewSectionBox.Transform.IsIdentity)
                        {
                            MeshMinValue = new BBVector3(XYZMin.X, XYZMin.Y, XYZMin.Z);
                            MeshMaxValue = new BBVector3(XYZMax.X, XYZMax.Y, XYZMax.Z);
                            BBBoundingBox bb = new BBBoundingBox(MeshMinValue, MeshMaxValue);
                            // MeshUtility.Intersect replaces both arrays by reference, so the face
                            // loop below reads the clipped vertices and indices.
                            MeshUtility.Intersect(bb, ref totalConvertedPositionVertex, ref originalFaces);
                        }

                        // An emptied vertex array means the object lay wholly outside the box.
                        // Clearing the index list then yields zero faces, and nothing is written
                        // for the meshes.
                        if (totalConvertedPositionVertex != null && totalConvertedPositionVertex.Length > 0)
                        {
                            // not deleted by the clipping box
                            faceList = originalFaces.ToList<int>();
                        }
                        else
                        {
                            faceList = new List<int>();
                        }
                    }
                    #endregion

                    // Indices are consumed in threes; a leftover of one or two indices is dropped
                    // by the integer division.
                    int numFaces = 0;
                    if (faceList != null)
                    {
                        numFaces = faceList.Count() / 3;
                    }
                    int iFaceIndex = 0;
                    for (int f = 0; f < numFaces; f++)
                    {
                        // Each corner uses normal index 0 and no texture coordinates, and every
                        // face uses shading index 0.
                        var cornerInfo = new U3DExtTypes.U3DBaseCornerInfo[3];
                        cornerInfo[0] = new U3DExtTypes.U3DBaseCornerInfo();
                        cornerInfo[0].PositionIndex = (uint)faceList[iFaceIndex];
                        cornerInfo[0].NormalIndex = 0;
                        cornerInfo[0].TextureCoordIndex = new uint[0];
                        cornerInfo[1] = new U3DExtTypes.U3DBaseCornerInfo();
                        cornerInfo[1].PositionIndex = (uint)faceList[iFaceIndex + 1];
                        cornerInfo[1].NormalIndex = 0;
                        cornerInfo[1].TextureCoordIndex = new uint[0];
                        cornerInfo[2] = new U3DExtTypes.U3DBaseCornerInfo();
                        cornerInfo[2].PositionIndex = (uint)faceList[iFaceIndex + 2];
                        cornerInfo[2].NormalIndex = 0;
                        cornerInfo[2].TextureCoordIndex = new uint[0];
                        var newface = new U3DExtTypes.U3DBaseFace(0, cornerInfo);
                        faceListC.Add(newface);
                        iFaceIndex += 3;
                    }

                    var faceListCount = faceListC.Count;
                    // An object with no faces left, because it had no meshes or was clipped away,
                    // gets no mesh node or resource at all.
                    if (faceListCount > 0)
                    {
                        // Naming and parenting follow the same rules as the polyline section
                        // above.
                        var nodeID = obj.Name;
                        // Group shouldn't have any loops so don't need to mess with it here.
                        if (obj.Parent != null)
                        {
                            nodeID = parent + Resources.StrElement;
                        }

                        var finalNodeID = nodeID;
                        U3DBlockModelNode finalModelNode;
                        U3DExtTypes.U3DParentNode finalParentNode;

                        if (parent != null)
                        {
                            if (string.IsNullOrEmpty(nodeID))
                            {
                                nodeID = this.GetName("-", obj.RevitElement);
                            }
                            else
                            {
                                nodeID = this.GetName(nodeID, obj.RevitElement);
                            }

                            finalNodeID = nodeID;
                            finalModelNode = new U3DBlockModelNode(finalNodeID, nodeID);
                            finalParentNode = new U3DExtTypes.U3DParentNode(parent);
                        }
                        else
                        {
                            var typeID = String.Empty;
                            KeyValuePair<string, U3DBlockModelNode>? tryGetTypeNode = GetTypeNode(obj);
                            if (!tryGetTypeNode.HasValue)
                            {
                                tryGetTypeNode = AddTypeNode(obj);
                                U3DBlockModelNode typeNode = tryGetTypeNode.Value.Value;
                                typeID = tryGetTypeNode.Value.Key;
                                
                                if (string.IsNullOrEmpty(parent))
                                    GenerateMetadata(obj.RevitElement, true);

                                if (!string.IsNullOrEmpty(this.m_sMetadata))
                                {
                                    string metadata = this.m_sMetadata;
                                    U3DMetaData u3dMetaData = new U3DMetaData(metadata);
                                    typeNode.AddMetaData(u3dMetaData);
                                    this.m_sMetadata = null;
                                }

                                U3DExtTypes.U3DParentNode typeParent = new U3DExtTypes.U3DParentNode(parentType);
                                typeNode.SetParentNode(typeParent);

                                u3d.NodePalette.Add(typeID, typeNode);
                            }
                            else
                            {
                                typeID = tryGetTypeNode.Value.Key;
                            }

                            if (string.IsNullOrEmpty(nodeID))
                            {
                                //set empty name
                                nodeID = this.GetName("-", obj.RevitElement);
                            }
                            else
                            {
                                nodeID = this.GetName(nodeID, obj.RevitElement);
                            }
                            finalNodeID = nodeID;
                            finalModelNode = new U3DBlockModelNode(finalNodeID, nodeID);
                            finalParentNode = new U3DExtTypes.U3DParentNode(typeID);
                        }

                        if (string.IsNullOrEmpty(parent))
                            GenerateMetadata(obj.RevitElement);

                        // Add metadata
                        if (!string.IsNullOrEmpty(this.m_sMetadata))
                        {
                            string strMetadata = this.m_sMetadata;
                            U3DMetaData u3dMetaData = new U3DMetaData(strMetadata);
                            finalModelNode.AddMetaData(u3dMetaData);
                            this.m_sMetadata = null;
                        }                        
                        
                        finalModelNode.SetParentNode(finalParentNode);
                        u3d.NodePalette.Add(finalNodeID, finalModelNode);

                        BBColor4 diffuseColor;
                        // The shader is attached once the node is in the palette; the returned
                        // index plus one becomes the CLOD mesh's OriginalShadingID.
                        int shadingID = AttachShaderModifier(u3d, finalModelNode, obj, out diffuseColor);

                        U3DBlockCLODMesh modelResource = (U3DBlockCLODMesh)U3DBlockCLODMesh.GetDefault(null);
                        modelResource.SetName(finalNodeID);
                        
                        var shadingDesc = new U3DExtTypes.U3DShadingDescription();
                        shadingDesc.OriginalShadingID = (uint)(shadingID + 1);

                        modelResource.AddShadingDescription(shadingDesc);

                        int convertPositionCount = totalConvertedPositionVertex.Length;
                        BBVector3[] convertPositionVertex = new BBVector3[convertPositionCount];
                        for (int k = 0; k < convertPositionCount; k++)
                        {
                            convertPositionVertex[k] = new BBVector3(totalConvertedPositionVertex[k].X, totalConvertedPositionVertex[k].Y, totalConvertedPositionVertex[k].Z);
                        }

                        // The continuation carries every position (clipped or not), no normals,
                        // the faces, and empty colour and texture arrays.
                        modelResource.CLODMeshBaseContinuation = new U3DBlockCLODMeshContinuation(modelResource, finalNodeID,
                            convertPositionVertex, null, faceListC.ToArray(), new BBColor4[0], new BBColor4[0], new U3DExtTypes.U3DTextureCoord[0]);

                        // The resource is keyed by the same unique name as its model node.
                        u3d.ModelResourcePalette.Add(finalNodeID, modelResource);
                        m_iObjCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Applies a Revit Transform to a point: the coordinates weight the three basis vectors and
        /// the origin is added. With BasisX (0, 1, 0), the other axes unchanged and origin (10, 0,
        /// 0), point (1, 0, 0) maps to (10, 1, 0).
        /// </summary>
        public static XYZ TransformPoint(XYZ point, Transform transform)
        {
            double x = point.X;
            double y = point.Y;
            double z = point.Z;

            XYZ b1 = transform.get_Basis(0);
            XYZ b2 = transform.get_Basis(1);
            XYZ b3 = transform.get_Basis(2);
            XYZ o = transform.Origin;

            double x1 = x * b1.X + y * b2.X + z * b3.X + o.X;
            double y1 = x * b1.Y + y * b2.Y + z * b3.Y + o.Y;
            double z1 = x * b1.Z + y * b2.Z + z * b3.Z + o.Z;

            return new XYZ(x1, y1, z1);
        }

        /// <summary>
        /// Generate the U3D file on the thread of the progress form.
        /// </summary>
        /// <param name="fileName">The full path of the generated U3D file.</param>
        /// <param name="postprocessing">Post processing flag, 0 means do nothing, 1 converts the U3D file to PDF, and 2 copies the U3D file to the clipboard.</param>
        /// <param name="pCallback">Progress form.</param>
        /// <returns>True if successful; False otherwise.</returns>
        public bool GenerateU3DFileStub(string fileName, int postprocessing, Form pCallback)
        {
            // The form must implement IProgressCallback, since the explicit cast throws otherwise.
            // It is kept so the export can report progress and react to cancel.
            m_oCallback = (IProgressCallback)pCallback;

            // Form.Invoke runs GenerateU3DEvent on the form's thread and returns the handler's
            // result boxed, which is unboxed here.
            return (bool)pCallback.Invoke(this.GenerateU3DEvent, fileName, postprocessing);
        }
        /// <summary>
        /// Runs the whole export for the active view. It checks for a 3D view, builds the camera
        /// matrix, collects the view's elements, and writes category group nodes, the "Default"
        /// view node and all element geometry. It then saves the file and applies post-processing.
        /// It returns false for a non-3D view, a user cancel or a BBException. A CreateU3DException
        /// is absorbed and true is still returned. For mode 1, the PDF step's result is returned.
        /// </summary>
        public bool GenerateU3DFile(string fileName, int postprocessing)
        {
            #region Get Document and View

            // Cleared first, so an early return leaves no view from a previous run in place.
            m_oActiveView = null;

            Autodesk.Revit.UI.UIDocument activeuiDoc = this.m_oRevitApp.ActiveUIDocument;
            FilteredElementCollector viewCollector = new FilteredElementCollector(activeuiDoc.Document);
            viewCollector.OfClass(typeof(View3D));
            viewCollector.ToElements();

            // Must be a 3D view
            View3D activeView = activeuiDoc.ActiveView as View3D;
            // Only a 3D view can be exported; any other active view ends the export with false
            // before anything is written.
            if (activeView == null)
            {
                return false;
            }

            // Active View
            this.m_oActiveView = activeView;

            #endregion

            #region Camera angle and position

            m_oCameraToWorld = BBMatrix44.Identity;

            // The view direction, eye position and up direction of the view feed the look-at
            // matrix below.
            BBVector3 vDirection = new BBVector3(this.m_oActiveView.ViewDirection.X, this.m_oActiveView.ViewDirection.Y, this.m_oActiveView.ViewDirection.Z);

            // Enable section box to export only needed data
            Parameter param = this.m_oActiveView.get_Parameter("Section Box");
            // Turning on the section box changes the view in the document, and the camera code
            // below reads the section box, which can be null when it is not active; the camera
            // then stays at the eye position.
            if (param != null)
            {
                // Only a view exposing this parameter is switched; Parameter.Set(1) turns its box
                // on.
                param.Set(1);
            }

            // Need to get distance from this.m_oActiveView.Origin and Section Box Transform origin
            BoundingBoxXYZ activeViewSectionBox = m_oActiveView.SectionBox;
            float EyeDistance = 0;
            if (activeViewSectionBox != null)
            {
                XYZ xyzSectionBoxTransformOrigin = activeViewSectionBox.Transform.Origin;
                double doubleDistanceFromViewOriginToSectionBoxTransfromOrigin = xyzSectionBoxTransformOrigin.DistanceTo(this.m_oActiveView.EyePosition);
                EyeDistance =  (float)doubleDistanceFromViewOriginToSectionBoxTransfromOrigin;
            }
            
            // Two points along the view direction: unitcampos is one unit back along
            // -ViewDirection, and campos2 is EyeDistance forward along +ViewDirection. Eye (0, 0,
            // 10), direction (0, 0, 1) and distance 5 give unitcampos (0, 0, 9) and campos2 (0, 0,
            // 15).
            BBVector3 vCameraPosition = new BBVector3(this.m_oActiveView.EyePosition.X, this.m_oActiveView.EyePosition.Y, this.m_oActiveView.EyePosition.Z);
            BBVector3 unitcampos = vCameraPosition - vDirection; // Up a direction a hackish method to force render
            BBVector3 campos2 = vCameraPosition + vDirection * EyeDistance;

            // 3D resources: lights, materials, textures, etc.
            BBVector3 vUpDirection = new BBVector3(this.m_oActiveView.UpDirection.X, this.m_oActiveView.UpDirection.Y, this.m_oActiveView.UpDirection.Z);

            // The D3DMATRIX structure uses column-majored matrices.
            BBMatrix44 m1 =
                /* VERY IMPORTANT to transform the model to my space. */
                BBMatrix44.RotationYawPitchRoll(Math.PI, 0, 0);

            // Now multiple the previously calculated Identity camera.
            m_oCameraToWorld = BBMatrix44.LookAtLH(campos2, unitcampos, vUpDirection);

            // LookAtLH places the camera at campos2 looking toward unitcampos. The result is
            // combined with a yaw rotation of π and inverted, giving the camera-to-world matrix
            // copied into the view node.
            m_oCameraToWorld = m_oCameraToWorld * m1;		// Put it back into the corrected space. 			
            m_oCameraToWorld.Invert();

            #endregion

            try
            {   
                #region Get Revit Element in View

                // Collects the elements of the document's active view; the same collection drives
                // both category generation and geometry export.
                FilteredElementCollector viewElements = new FilteredElementCollector(activeuiDoc.Document, activeuiDoc.Document.ActiveView.Id);
                ICollection<Element> elementIDs_View = viewElements.ToElements();

                #endregion

                try
                {
                    #region Start 3D Object Generation

                    U3DFile u3d = new U3DFile();

                    // generate categories
                    bool result = this.GenerateCategoriesFromElements(elementIDs_View);
                    // A user cancel during category collection ends the export here with false.
                    if (result == false)
                    {
                        return false;
                    }

                    // save (empty) model nodes of type "category"
                    if (this.CategorySet != null)
                    {
                        bool isGenericCategory = false;
                        List<string> keys = new List<string>();

                        foreach (string s in this.CategorySet.Categories.Keys)
                        {
                            keys.Add(s);
                        }

                        // Categories are sorted with culture-aware string.Compare so node order
                        // follows category name. The generic category is held back and added last.
                        keys.Sort(delegate(string x, string y)
                        {
                            return string.Compare(x, y);
                        });

                        foreach (string s in keys)
                        {
                            Revit3DCategory rCategory = this.CategorySet.Categories[s];
                            if (rCategory.Name == GenericCategory) // special case for generic category
                                isGenericCategory = true;
                            else
                            {
                                // Category group nodes are added without a parent; Insert3DObject
                                // later parents type nodes to them by name.
                                U3DBlockGroupNode modelCategory = new U3DBlockGroupNode(rCategory.Name);
                                u3d.NodePalette.Add(rCategory.Name, modelCategory);
                            }
                        }
                        if (isGenericCategory)
                        {
                            U3DBlockGroupNode modelCategory = new U3DBlockGroupNode(GenericCategory);
                            u3d.NodePalette.Add(GenericCategory, modelCategory);
                        }
                    }

                    #region Set Camera Parameters

                    string viewNodeID = "Default";
                    {
                        U3DBlockViewNode newViewNode = new U3DBlockViewNode(viewNodeID, "camera_revit");
                        {
                            // The camera matrix travels in the parent record of the view node, and
                            // that parent's name is empty.
                            U3DExtTypes.U3DParentNode parentNode = new U3DExtTypes.U3DParentNode("");
                            {
                                // convert the 2d BBMatrix44 to 3-dimensional array.
                                BBMatrix44 newCamMatrix = default(BBMatrix44);
                                newCamMatrix.M11 = m_oCameraToWorld.M11;
                                newCamMatrix.M12 = m_oCameraToWorld.M12;
                                newCamMatrix.M13 = m_oCameraToWorld.M13;
                                newCamMatrix.M14 = m_oCameraToWorld.M14;

                                newCamMatrix.M21 = m_oCameraToWorld.M21;
                                newCamMatrix.M22 = m_oCameraToWorld.M22;
                                newCamMatrix.M23 = m_oCameraToWorld.M23;
                                newCamMatrix.M24 = m_oCameraToWorld.M24;

                                newCamMatrix.M31 = m_oCameraToWorld.M31;
                                newCamMatrix.M32 = m_oCameraToWorld.M32;
                                newCamMatrix.M33 = m_oCameraToWorld.M33;
                                newCamMatrix.M34 = m_oCameraToWorld.M34;

                                newCamMatrix.M41 = m_oCameraToWorld.M41;
                                newCamMatrix.M42 = m_oCameraToWorld.M42;
                                newCamMatrix.M43 = m_oCameraToWorld.M43;
                                newCamMatrix.M44 = m_oCameraToWorld.M44;
                                // Set matrix of the new node
                                parentNode.Matrix = newCamMatrix;

                                // Set new node's parent node
                                newViewNode.SetParentNode(parentNode);

                                // Add new node to the ViewNode List.
                                u3d.ViewNodePalette.Add(viewNodeID, newViewNode);
                                // Reserves "Default" with count 0, so any later node whose
                                // unsuffixed name is "Default" becomes "Default - 1".
                                m_oNamesList.Add(viewNodeID, 0);
                                #endregion

                                // Geometry export needs m_oActiveView, the category nodes and the
                                // reserved names above; the shown code returns false only on user
                                // cancel.
                                result = this.Generate3DObjects(u3d, elementIDs_View);
                                if (result == false)
                                {
                                    return false;
                                }

                                #region Save the U3D File

                                // Progress updates run only with a callback, which is also cast to
                                // FormProgress. Application.DoEvents lets the form repaint during
                                // the long write.
                                if (this.m_oCallback != null)
                                {
                                    this.m_oCallback.SetText(Resources.StrSaveU3DFile);
                                    ((FormProgress)this.m_oCallback).Text = Mirilix.Utilities.Brand.BrandManager.ProductNameShort;
                                    Application.DoEvents();
                                }

                                // The file is written once, after all nodes and resources are in
                                // their palettes.
                                u3d.WriteToFile(fileName);
                                #endregion

                                #region Post Processing

                                // Mode 2 puts a custom clipboard format holding the U3D file name
                                // on the clipboard, and the file itself stays on disk. The true
                                // flag keeps the data on the clipboard after the application
                                // exits.
                                if (postprocessing == 2)
                                {
                                    if (this.m_oCallback != null)
                                    {
                                        ((FormProgress)this.m_oCallback).Text = Resources.StrSaveToClipboard;
                                        Application.DoEvents();
                                    }

                                    DataObject dataObject = new DataObject("Mirilix.Utilities.Redline.U3DClipboardData", new U3DClipboardUtil.U3DClipboardData(fileName));
                                    Clipboard.SetDataObject(dataObject, true);
                                }
                                else if (postprocessing == 1)
                                {
                                    if (this.m_oCallback != null)
                                    {
                                        ((FormProgress)this.m_oCallback).Text = Resources.StrSavePDFFile;
                                        Application.DoEvents();
                                    }

                                    // The PDF name is the U3D path without its extension, so
                                    // model.u3d in folder out gives out\model. The U3D file is
                                    // then deleted with failures ignored, and the PDF step's
                                    // result is returned.
                                    string outputPDFName = Path.GetDirectoryName(fileName) + @"\" + Path.GetFileNameWithoutExtension(fileName);
                                    bool lResult = this.GeneratePDFFromU3D(outputPDFName, fileName);
                                    try
                                    {
                                        File.Delete(fileName);
                                    }
                                    catch (Exception) { };

                                    return lResult;

                                }

                                // Modes other than 1 reach this forced collection before returning
                                // true.
                                System.GC.Collect();
                                #endregion

                                #endregion
                            }
                        }
                    }
                }
                catch (CreateU3DException e)
                {
                    // A CreateU3DException with Result -1 marks the form result as 1; in every
                    // case execution falls through to return true.
                    if (e.Result == -1 && this.m_oCallback != null)
                    {
                        ((FormProgress)this.m_oCallback).Result = 1;
                    }
                }
            }
            catch (Mirilix.NORTEVEX.BBException)
            {
                // A BBException aborts the export with false; other exceptions propagate to the
                // caller.
                return false;
            }
            return true;
        }

        public bool GeneratePDFFromU3D(string outputPDFFileName, string inputU3DFileName)
        {
            return true;
        }

        /// <summary>
        /// Rebuilds m_oCategorySet from the elements' category names, using GenericCategory for
        /// elements without one, and advances the progress form one step per element. It returns
        /// false as soon as the form's DialogResult is Cancel, after setting the form result to 2.
        /// </summary>
        protected bool GenerateCategoriesFromElements(ICollection<Element> elements)
        {
            this.m_oCategorySet = new Revit3DCategorySet();

            int iCount = 0;
            int iTotalCount = elements.Count;
            //	Need to update the global progress dialog, which keeps the order of the units.
            if (this.m_oCallback != null)
            {
                ((FormProgress)this.m_oCallback).Text = Resources.StrGenerateCategoriesProgress;
                ((FormProgress)this.m_oCallback).EnableTimer = false;
                this.m_oCallback.Begin(0, iTotalCount); 
                Application.DoEvents();
            }

            foreach (Element element in elements)
            {
                if (this.m_oCallback != null)
                {
                    // Check for user cancel
                    if (((FormProgress)this.m_oCallback).DialogResult == DialogResult.Cancel)
                    {
                        ((FormProgress)this.m_oCallback).Result = 2;
                        return false;
                    }
                    // The counter is incremented before formatting, so the first element shows as
                    // 1 of the total.
                    String szProgressText = String.Format(Resources.StrProcessingElement2, ++iCount, iTotalCount);
                    
                    this.m_oCallback.SetText(szProgressText);
                    this.m_oCallback.StepTo(iCount);
                    Application.DoEvents();
                }

                string categoryName = GenericCategory;
                if (element.Category != null)
                    categoryName = element.Category.Name;
                this.m_oCategorySet.AddCategory(categoryName);
            }

            return true;
        }

        /// <summary>
        /// Builds a 4×4 matrix from a Revit Transform, with the basis vectors in rows 1–3 and the
        /// origin in row 4; the last column keeps its Identity values. With an identity basis and
        /// origin (5, 0, 0), only M41 changes, to 5. Generate3DObjects combines nested instances in
        /// this row layout, inner matrix times outer.
        /// </summary>
        protected BBMatrix44 GetTransformationMatrix(Transform transform)
        {
            BBMatrix44 m = BBMatrix44.Identity;
            m.M11 = transform.BasisX.X;
            m.M12 = transform.BasisX.Y;
            m.M13 = transform.BasisX.Z;
            m.M21 = transform.BasisY.X;
            m.M22 = transform.BasisY.Y;
            m.M23 = transform.BasisY.Z;
            m.M31 = transform.BasisZ.X;
            m.M32 = transform.BasisZ.Y;
            m.M33 = transform.BasisZ.Z;
            m.M41 = transform.Origin.X;
            m.M42 = transform.Origin.Y;
            m.M43 = transform.Origin.Z;
            return m;
        }

        /// <summary>
        /// Serialises an element's parameters, or with type true its element type's parameters,
        /// into an XML fragment stored in m_sMetadata. The fragment is a "namespace" element with
        /// one "item" per named parameter carrying name and value attributes. m_sMetadata is first
        /// set to empty and stays empty when property export is off, the element is null, no item
        /// was written or anything throws, so callers test it with IsNullOrEmpty.
        /// </summary>
        protected void GenerateMetadata(Element element, bool type = false)
        {
            this.m_sMetadata = String.Empty;
            if (this.m_bExportProperties == false || element == null)
                return;

            try
            {
                using (StringWriter stringWriter = new StringWriter())
                {
                    int nCount = 0;
                    var xmlWriterSettings = new XmlWriterSettings();
                    // Without the declaration, the stored string starts directly with the
                    // namespace element.
                    xmlWriterSettings.OmitXmlDeclaration = true;

                    using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, xmlWriterSettings))
                    {
                        xmlWriter.WriteStartElement("namespace");
                        xmlWriter.WriteAttributeString("name", "Mirilix Revit PDF Plugin");

                        String szName = String.Empty;
                        String szValue = String.Empty;

                        if (!type)
                        {
                            #region Element

                            // All parameters
                            ParameterSet parameterSet = element.Parameters;
                            if (parameterSet != null)
                            {
                                foreach (Parameter parameter in parameterSet)
                                {
                                    szName = parameter.Definition.Name;
                                    if (!String.IsNullOrEmpty(szName))
                                    {
                                        szValue = String.Empty;
                                        // Element-id parameters show the referenced element's
                                        // name, or empty if it does not resolve. Others use the
                                        // formatted AsValueString and fall back to the raw
                                        // AsString.
                                        if (parameter.StorageType == StorageType.ElementId)
                                        {
                                            Element tempElement = element.Document.get_Element(parameter.AsElementId());
                                            if (tempElement != null)
                                                szValue = tempElement.Name;
                                        }
                                        else
                                        {
                                            // Try to use AsValueString
                                            szValue = parameter.AsValueString();
                                            if (String.IsNullOrEmpty(szValue))
                                                szValue = parameter.AsString();
                                        }
                                        if (szValue == null)
                                            szValue = String.Empty;

                                        xmlWriter.WriteStartElement("item");
                                        // EscapeXMLEntities here only applies the optional ASCII
                                        // filtering; XmlWriter itself escapes the attribute text.
                                        xmlWriter.WriteAttributeString("name", this.EscapeXMLEntities(szName));
                                        xmlWriter.WriteAttributeString("value", this.EscapeXMLEntities(szValue));
                                        xmlWriter.WriteEndElement();
                                        ++nCount;
                                    }
                                }
                            }

                            // The Element ID
                            try
                            {
                                // The element id item comes last, and any failure writing it is
                                // ignored, so the parameters already written are kept.
                                szName = Resources.StrElementID;
                                szValue = element.Id.IntegerValue.ToString();

                                xmlWriter.WriteStartElement("item");
                                xmlWriter.WriteAttributeString("name", this.EscapeXMLEntities(szName));
                                xmlWriter.WriteAttributeString("value", this.EscapeXMLEntities(szValue));
                                xmlWriter.WriteEndElement();
                                ++nCount;
                            }
                            catch
                            {
                            }
                            #endregion
                        }
                        else
                        {
                            #region element's Type
                            // Type mode reads the element's type. When it does not resolve to an
                            // ElementType, no item is written and m_sMetadata stays empty.
                            ElementId typeId = element.GetTypeId();
                            ElementType elementType = element.Document.get_Element(typeId) as ElementType;
                            if (elementType != null)
                            {
                                if (elementType.Parameters != null)
                                {
                                    foreach (Parameter parameter in elementType.Parameters)
                                    {
                                        szName = parameter.Definition.Name;
                                        if (!String.IsNullOrEmpty(szName))
                                        {
                                            szValue = String.Empty;
                                            if (parameter.StorageType == StorageType.ElementId)
                                            {
                                                Element tempElement = element.Document.get_Element(parameter.AsElementId());
                                                if (tempElement != null)
                                                    szValue = tempElement.Name;
                                            }
                                            else if (parameter.StorageType == StorageType.Integer)
                                            {
                                                // Integer and double type parameters are written as
                                                // raw numbers through ToString. Doubles therefore
                                                // appear in Revit's internal units with
                                                // current-culture formatting rather than as display
                                                // strings.
                                                try
                                                {
                                                    szValue = parameter.AsInteger().ToString();
                                                }
                                                catch { };
                                            }
                                            else if (parameter.StorageType == StorageType.Double)
                                            {
                                                try
                                                {
                                                    szValue = parameter.AsDouble().ToString();
                                                }
                                                catch { };
                                            }
                                            else
                                            {
                                                // Try to use AsValueString
                                                szValue = parameter.AsValueString();
                                                if (String.IsNullOrEmpty(szValue))
                                                    szValue = parameter.AsString();
                                            }

                                            if (szValue == null)
                                                szValue = String.Empty;

                                            xmlWriter.WriteStartElement("item");
                                            xmlWriter.WriteAttributeString("name", this.EscapeXMLEntities(szName));
                                            xmlWriter.WriteAttributeString("value", this.EscapeXMLEntities(szValue));
                                            xmlWriter.WriteEndElement();
                                            ++nCount;
                                        }
                                    }
                                }
                            }
                            #endregion
                        }

                        xmlWriter.WriteEndElement();
                    }

                    // Read after the XmlWriter is disposed, so its buffered output has been
                    // flushed into the StringWriter; a fragment with no items is discarded.
                    if (nCount > 0)
                    {
                        this.m_sMetadata = stringWriter.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Generate the 3D objects after initializing the U3D file and other necessary resources.
        /// </summary>
        /// <param name="u3d">A pointer to a U3DFile object to generate U3D data.</param>
        /// <returns>True if successful; False otherwise.</returns>
        protected bool Generate3DObjects(U3DFile u3d, ICollection<Element> elements)
        {
            // Ask the revit for the number of elements.
            int iCount = 0;
            // Progress runs from 0 to the element count, and each element advances one step after
            // the cancel check.
            int iTotalCount = elements.Count;
            //	Need to update the global progress dialog, which keeps the order of the units.
            if (this.m_oCallback != null)
            {
                ((FormProgress)this.m_oCallback).Text = Resources.StrU3DProgress;
                ((FormProgress)this.m_oCallback).EnableTimer = false;
                this.m_oCallback.Begin(0, iTotalCount);
                Application.DoEvents();
            }

            foreach (Element element in elements)
            {
                if (element == null)
                    continue;

                try
                {
                    PushbuttonPub.log.Debug("Generate3DObjects", "Processing element : " + element.Name);

                    // Element metadata is prepared up front. Insert3DObject regenerates it for
                    // top-level objects, and whichever node attaches it clears it.
                    GenerateMetadata(element);
                    // Forces a collection whenever an element starts with m_iObjCount on a
                    // non-zero multiple of 1000. If the following elements add no objects, it runs
                    // again for each of them.
                    if (m_iObjCount > 0)
                    {
                        if (m_iObjCount % 1000 == 0)
                        {
                            System.GC.Collect();
                        }
                    }
                    
                    if (this.m_oCallback != null)
                    {
                        // Check for user cancel
                        if (((FormProgress)this.m_oCallback).DialogResult == DialogResult.Cancel)
                        {
                            ((FormProgress)this.m_oCallback).Result = 2;
                            return false;
                        }
                        // The progress text shows the element index, the total and the number of
                        // objects written so far.
                        String szProgressText = String.Format(Resources.StrProcessingElement, ++iCount, iTotalCount, m_iObjCount);
                        
                        this.m_oCallback.SetText(szProgressText);
                        this.m_oCallback.StepTo(iCount);
                        Application.DoEvents();
                    }

                    #region Obtain geometry

                    // Geometry is requested for the exported view, so it reflects that view's
                    // visibility and detail settings.
                    Options option = new Options();
                    option.View = this.m_oActiveView;
                    GeometryElement geomElem = element.get_Geometry(option);
                    if (geomElem == null)
                        continue;

                    foreach (GeometryObject geomObj in geomElem.Objects)
                    {
                        // Reset for each top-level geometry object, so one instance's transform is
                        // not applied to later plain meshes or solids.
                        this.m_oTransformMatrix = BBMatrix44.Identity;

                        #region Geometry objects

                        // Geometry instances; non-simplified case
                        if (geomObj is GeometryInstance)
                        {
                            // Normally a face, an edge or a solid returned by element
                            GeometryElement geoElement = ((GeometryInstance)geomObj).SymbolGeometry;
                            if (geoElement == null)
                                continue;

                            // 3D transformation matrix for the geometry instance
                            Transform t = ((GeometryInstance)geomObj).Transform;
                            // Instance geometry is in symbol coordinates. Insert3DObject applies
                            // this transform to collected objects whose own matrix is identity.
                            m_oTransformMatrix = GetTransformationMatrix(t);

                            // Collects the instance's solids into one parent object. Add3DObject
                            // creates it only for a solid under SplitObjectOnMaterial, while a
                            // mesh met before any parent exists is inserted at once and leaves
                            // this null.
                            Revit3DObject geomInstObj = null; // collective

                            foreach (GeometryObject geoObj in geoElement.Objects)
                            {
                                if (geoObj is Mesh)
                                {
                                    geomInstObj = this.Add3DObject(element, geoObj as Mesh, u3d, geomObj, geomInstObj);
                                }
                                else if (geoObj is GeometryInstance) // nested transformation matrix, example, link
                                {
                                    #region Handle nested geometry instances
                                    // 3D transformation matrix for the geometry instance
                                    Transform t2 = ((GeometryInstance)geoObj).Transform;
                                    BBMatrix44 instanceTransform = GetTransformationMatrix(t2);
                                    // A nested instance's transform times the outer one is passed
                                    // explicitly, so Insert3DObject uses it instead of
                                    // m_oTransformMatrix; the inner transform applies first in
                                    // this row layout.
                                    instanceTransform = instanceTransform * m_oTransformMatrix;

                                    GeometryElement geoElement2 = ((GeometryInstance)geoObj).SymbolGeometry;
                                    if (geoElement2 == null)
                                        continue;

                                    foreach (GeometryObject geoObj2 in geoElement2.Objects)
                                    {
                                        if (geoObj2 is Mesh)
                                        {
                                            geomInstObj = this.Add3DObject(element, geoObj2 as Mesh, u3d, geoObj, geomInstObj, instanceTransform);
                                        }
                                        else if (geoObj2 is Solid)
                                        {
                                            geomInstObj = this.Add3DObject(element, geoObj2, u3d, geoObj, geomInstObj, instanceTransform);
                                        }
                                    }
                                    #endregion
                                }
                                else if (geoObj is Solid)
                                {
                                    geomInstObj = this.Add3DObject(element, geoObj, u3d, geomObj, geomInstObj);
                                }
                            }
                            // Several collected children are written as one group tree. A single
                            // child is detached and written as a plain top-level object, so it
                            // keeps its own name instead of parent plus StrElement. A collective
                            // with no children writes nothing.
                            if ((geomInstObj != null) && (geomInstObj.Children.Count > 1))
                            {
                                Insert3DObject(u3d, geomInstObj, null);
                            }
                            else if ((geomInstObj != null) && (geomInstObj.Children.Count == 1))
                            {
                                geomInstObj.Children[0].Parent = null;
                                Insert3DObject(u3d, geomInstObj.Children[0], null);
                            }
                        }
                        else if (geomObj is Mesh)
                        {
                            this.Add3DObject(element, geomObj as Mesh, u3d, geomObj, null);
                        }
                        else if (geomObj is Solid)
                        {
                            // Standalone solid: with no parent geometry it is inserted at once
                            // with an identity transform.
                            this.Add3DObject(element, geomObj, u3d);
                        }
                        else if (geomObj is PolyLine && m_bExportPolyLines )
                        {
                            // Only polylines at the top level of the element's geometry reach this
                            // branch, and only when polyline export is on.
                            this.Add3DObject(element, geomObj as PolyLine, u3d, geomObj, null);
                        }
                        #endregion
                    }
                    #endregion
                }
                catch (System.Exception e)
                {
                    // A failure is logged and the loop moves on, so one element's error does not
                    // stop the export of the rest.
                    PushbuttonPub.log.Err("Generate3DObjects failed", null, e);
                }
            }

            PushbuttonPub.log.Debug("Generate3DObjects", "Done processing elements.");
            return true;
        }

        /// <summary>
        /// Clears the object counter, material cache and category set; m_oNamesList and
        /// m_oTypeNodes are left as they are.
        /// </summary>
        protected void Reset()
        {
            m_iObjCount = 0;
            m_oMatterialDescription = new Dictionary<string, int>();		// The description of the matterial is based on the diffuse color and the opacity.
            m_oCategorySet = new Revit3DCategorySet();
        }

        protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject)
        {
            return Add3DObject(element, geoObject, null);
        }

        /// <summary>
        /// Resolves a face's material in three steps: the face's MaterialElement; then, for an id
        /// of -1, the category's material; then a lookup in the document's material settings.
        /// Exceptions from the lookup are swallowed, giving null.
        /// </summary>
        protected Material GetMaterial(Element element, Face face)
        {
            if (face.MaterialElement != null)
            {
                return face.MaterialElement;
            }
            else if (face.MaterialElementId.IntegerValue == -1)
            {
                // Some Revit elements refer to the category material. Just a friendly idea if MaterialElement is null.
                if (element.Category != null && element.Category.Material != null)
                {
                    return element.Category.Material;
                }
            }

            // Last resort
            Material material = null;
            try
            {
                material = element.Document.Settings.Materials[face.MaterialElementId];
            }
            catch
            { }

            return material;
        }

        /// <summary>
        /// Same resolution as for faces but without the MaterialElement step; a null mesh gives
        /// null.
        /// </summary>
        protected Material GetMaterial(Element element, Mesh mesh)
        {
            if (mesh == null)
            {
                return null;
            }
            else if (mesh.MaterialElementId.IntegerValue == -1)
            {
                // USE the material of the category
                if (element.Category != null && element.Category.Material != null)
                {
                    return element.Category.Material;
                }
            }

            // Last resort
            Material material = null;
            try
            {
                material = element.Document.Settings.Materials[mesh.MaterialElementId];
            }
            catch
            { }

            return material;
        }
        
        protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject, U3DFile u3d)
        {
            return Add3DObject(element, geoObject, u3d, null, null);
        }

        protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            BBMatrix44 transformationMatrix = BBMatrix44.Identity;
            return Add3DObject(element, geoObject, u3d, parentGeoObject, parentObject, transformationMatrix);
        }

        /// <summary>
        /// Turns a solid into Revit3DObjects according to CreationStrategy, then attaches them to
        /// parentObject or inserts them straight into the file; non-solids return null. Under
        /// SplitObjectOnMaterial the return value is the collective parent, created here when
        /// parent geometry is given without one, so Generate3DObjects can keep passing it in.
        /// </summary>
        protected Revit3DObject Add3DObject(Element element, GeometryObject geoObject, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject, BBMatrix44 transformationMatrix)
        {
            // Check for a solid rather than a mesh
            Solid solid = geoObject as Solid;
            if (solid == null)
                return null;

            // Defaults to category "General"
            string categoryName = GenericCategory;
            if (element.Category != null)
                categoryName = element.Category.Name;

            // Uses the geometry instance name
            string newName = element.Name;

            string nodeIDName = newName;

            // Note: special case the scenario of creating objects without grouping,
            if (this.CreationStrategy == ObjectCreationStrategy.SimpleObjectsNoLoops)
            {
                // Create a new object to hold information about the Revit element
                Revit3DObject newChildObj = new Revit3DObject(nodeIDName, categoryName, element);
                // Flat strategy: every face is triangulated into one object, coloured by the first
                // face whose material resolves, or grey 128 when none does. The object is inserted
                // at once, is never attached to a parent, and null is returned.
                newChildObj.TransformMatrix = transformationMatrix;

                foreach (Face face in solid.Faces)
                {
                    Mesh mesh = face.Triangulate();
                    newChildObj.Meshes.Add(mesh);
                    if (newChildObj.ObjectMaterial == null)
                    {
                        Material tMaterial = GetMaterial(element, face);

                        if (tMaterial != null)
                        {
                            newChildObj.ObjectColor = tMaterial.Color;
                            newChildObj.Transparency = tMaterial.Transparency;
                            newChildObj.ObjectMaterial = tMaterial;
                        }
                    }
                }
                if (newChildObj.ObjectMaterial == null)
                {
                    newChildObj.ObjectColor = new Color(128, 128, 128);
                }

                if (u3d != null)
                {
                    this.Insert3DObject(u3d, newChildObj, null);
                }
                return null;
            }
            else
            {
                if (this.CreationStrategy == ObjectCreationStrategy.SplitObjectOnMaterial)
                {
                    // - first split the solid into components based off material
                    // 1. create a corresponding guid for every type of material
                    // 2. then split the object all the faces into set made out of that material
                    // 3. check to see the number of sets and then create that number of objects, if only 1 do not create any objects

                    if (parentGeoObject != null && parentObject == null)
                    {
                        // The first solid of a geometry instance creates the collective parent
                        // that later solids and meshes of the same instance join.
                        parentObject = new Revit3DObject(nodeIDName, categoryName, element);
                    }

                    Revit3DObject newChildObj = new Revit3DObject(nodeIDName, categoryName, element);
                    newChildObj.TransformMatrix = transformationMatrix;

                    Dictionary<string, List<Face>> objectsbased = new Dictionary<string, List<Face>>();
                    foreach (Face face in solid.Faces)
                    {
                        // A face split into regions is grouped region by region; any other face is
                        // grouped whole.
                        IList<Face> resultList = face.GetRegions();
                        if (resultList != null && resultList.Count > 0)
                        {
                            foreach (Face faceItem in resultList)
                            {
                                Material materialf = this.GetMaterial(element, faceItem);
                                string key = string.Empty;
                                if (materialf != null)
                                {
                                    // The group key is the material colour in red-blue-green
                                    // order, so colour (200, 10, 30) gives "200-30-10". Faces with
                                    // no resolvable material share the empty key, and different
                                    // materials of equal colour share one group.
                                    key = materialf.Color.Red + "-" + materialf.Color.Blue + "-" + materialf.Color.Green;
                                }

                                if (!objectsbased.ContainsKey(key))
                                {
                                    objectsbased[key] = new List<Face>();
                                }
                                List<Face> faceListAtKey = null;
                                faceListAtKey = objectsbased[key];
                                faceListAtKey.Add(faceItem);
                            }
                        }
                        else
                        {
                            Material material = this.GetMaterial(element, face);
                            string key = string.Empty;
                            if (material != null)
                            {
                                key = material.Color.Red + "-" + material.Color.Blue + "-" + material.Color.Green;
                            }

                            if (!objectsbased.ContainsKey(key))
                            {
                                objectsbased[key] = new List<Face>();
                            }
                            List<Face> faceListAtKey = null;
                            faceListAtKey = objectsbased[key];
                            faceListAtKey.Add(face);
                        }                      
                    }

                    // split previous compound objects into separate forms

                    int numKeys = objectsbased.Keys.Count;
                    // A solid that yields no faces creates nothing.
                    if (numKeys == 0)
                    {
                        // Do nothing
                        return parentObject;
                    }
                    else if (numKeys == 1)
                    {
                        // Add all the faces to this one child and do not create arbitrary depth spam
                        string firstVal = objectsbased.Keys.First();

                        // One colour: the faces go straight into the child's meshes instead of a
                        // one-element child list, so no extra nesting is written.
                        var faceSet = objectsbased[firstVal];
                        foreach (Face face in faceSet)
                        {
                            Mesh mesh = face.Triangulate();
                            newChildObj.Meshes.Add(mesh);
                        }

                        if (newChildObj.Meshes.Count == 0)
                        {
                            // Do nothing
                            return parentObject;
                        }
                        // The material is resolved again from the first face. A non-empty key
                        // means it resolved, so its colour and transparency are used; otherwise
                        // the object is grey 128.
                        Material material = this.GetMaterial(element, faceSet[0]);

                        if (firstVal != string.Empty)
                        {
                            newChildObj.ObjectColor = material.Color;
                            newChildObj.Transparency = material.Transparency;
                            newChildObj.ObjectMaterial = material;
                        }
                        else
                        {
                            newChildObj.ObjectColor = new Color(128, 128, 128);
                        }

                    }
                    else if (numKeys > 1)
                    {
                        // possible wall with mutltiple parts retrieve and split all out
                        foreach (string key in objectsbased.Keys)
                        {
                            // add the faces to the child then add the child to the parent
                            string name = string.Empty;

                            // Several colours: one child per group, named after its material
                            // (empty when none) and coloured from it or grey. The outer object
                            // keeps no meshes, so Insert3DObject writes it as a group.
                            var faceSet = objectsbased[key];
                            Material material = this.GetMaterial(element, faceSet[0]);
                            if (material != null)
                            {
                                name = material.Name;
                            }
                            Revit3DObject faceSetObj = new Revit3DObject(name, categoryName, element);
                            if (key != string.Empty)
                            {
                                if (material != null)
                                {
                                    faceSetObj.ObjectColor = material.Color;
                                    faceSetObj.Transparency = material.Transparency;
                                    faceSetObj.ObjectMaterial = material;
                                }
                                else
                                {
                                    faceSetObj.ObjectColor = new Color(128, 128, 128);
                                }
                            }
                            else
                            {
                                faceSetObj.ObjectColor = new Color(128, 128, 128);
                            }

                            foreach (Face face in faceSet)
                            {
                                Mesh mesh = face.Triangulate();
                                faceSetObj.Meshes.Add(mesh);
                            }

                            // Groups whose faces produced no meshes are left out.
                            if (faceSetObj.Meshes.Count != 0)
                            {
                                newChildObj.Children.Add(faceSetObj);
                            }
                        }
                    }

                    // With a collective parent, the object is attached and the parent returned.
                    // Otherwise it is inserted now (when a file is given) and null is returned.
                    if (parentObject != null)
                    {
                        // Parent exists add new object to the parent
                        parentObject.Children.Add(newChildObj);
                        newChildObj.Parent = parentObject;
                        return parentObject;
                    }
                    else
                    {
                        // Create only a single and top level object
                        if (u3d != null)
                        {
                            this.Insert3DObject(u3d, newChildObj, null);
                        }
                        return parentObject;
                    }
                }

                // A creation strategy other than the two handled above adds nothing for the solid.
                return parentObject;
            }
        }

        /// <summary>
        /// Wraps one polyline in a black object with no transform, then attaches it to the parent
        /// or inserts it directly.
        /// </summary>
        protected Revit3DObject Add3DObject(Element element, PolyLine polyLine, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            // Defaults to category "General"
            string categoryName = GenericCategory;
            if (element.Category != null)
                categoryName = element.Category.Name;

            string newName = element.Name;

            // Uses the geometry instance name
            string nodeIDName = newName;
            
            Revit3DObject newChildObj = new Revit3DObject(nodeIDName, categoryName, element);
            if (newChildObj.PolyLines == null)
            {
                newChildObj.PolyLines = new List<PolyLine>();
            }
            newChildObj.PolyLines.Add(polyLine);
            newChildObj.ObjectColor = new Color(0, 0, 0);

            if (parentObject != null)
            {
                // Parent exists add new object to the parent
                parentObject.Children.Add(newChildObj);
                newChildObj.Parent = parentObject;
                return parentObject;
            }
            else
            {
                // Create only a single and top level object
                if (u3d != null)
                {
                    this.Insert3DObject(u3d, newChildObj, null);
                }
                return parentObject;
            }
        }

        protected Revit3DObject Add3DObject(Element element, Mesh mesh, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject)
        {
            BBMatrix44 transformationMatrix = BBMatrix44.Identity;
            return Add3DObject(element, mesh, u3d, parentGeoObject, parentObject, transformationMatrix);
        }

        /// <summary>
        /// Wraps a single mesh with the given transform and its material's colour and transparency,
        /// or grey 128 when no material resolves.
        /// </summary>
        protected Revit3DObject Add3DObject(Element element, Mesh mesh, U3DFile u3d, GeometryObject parentGeoObject, Revit3DObject parentObject, BBMatrix44 transformationMatrix)
        {
            // Defaults to category "General"
            string categoryName = GenericCategory;
            if (element.Category != null)
                categoryName = element.Category.Name;

            string newName = element.Name;

            // Uses the geometry instance name
            string nodeIDName = newName;

            Revit3DObject newChildObj = new Revit3DObject(nodeIDName, categoryName, element);
            newChildObj.TransformMatrix = transformationMatrix;
            newChildObj.Meshes.Add(mesh);
            Material tMaterial = this.GetMaterial(element, mesh);

            if (tMaterial != null)
            {
                newChildObj.ObjectColor = tMaterial.Color;
                newChildObj.Transparency = tMaterial.Transparency;
                newChildObj.ObjectMaterial = tMaterial;
            }
            else
            {
                newChildObj.ObjectColor = new Color(128, 128, 128);
            }

            // Attached only when a collective parent already exists. Otherwise it is written at
            // once and null is returned, which keeps the caller's collective null.
            if (parentObject != null)
            {
                // Parent exists add new object to the parent
                parentObject.Children.Add(newChildObj);
                newChildObj.Parent = parentObject;
                return parentObject;
            }
            else
            {
                // Create only a single and top level object
                if (u3d != null)
                {
                    this.Insert3DObject(u3d, newChildObj, null);
                }

                return parentObject;
            }
        }
    }
}
