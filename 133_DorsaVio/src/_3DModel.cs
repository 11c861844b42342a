/*
 * Gathers a model through a sequence of public calls (vertices, texture coordinates, faces, edges,
 * group begin and end, component definitions and instances, layers, materials, images) and turns
 * it into a U3D file. Faces and edges wait in m_oFaces and m_oEdges until EndComponent sorts faces
 * by named color into m_oComponents and moves edges into m_oEdgeComponents. DoGenerateU3DFile, run
 * on the progress form's thread through DoGenerateU3DFileStub, writes the root geometry and then
 * each component instance recursively as group nodes, model nodes, shaders, meshes and line sets.
 * GeneratePDF closes a pending component, hands off to ThreeD2PDFCommand and clears the collected
 * state.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Linq;

using System.IO;
using System.Drawing;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Logger;
using Mirilix.Core.Brand;

using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Localization;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Core.Utilities.GUI;
using DradeZa.Util._3D;

namespace DorsaVio
{
    internal class _3DModel
    {
        /// <summary>
        /// Registry value names and defaults. UpdateRegistryKeys writes the background and lighting
        /// values under the plugins key and the OpenInViewer value under the brewery key.
        /// </summary>
        public const string BREW_OPENINVIEWER = "OpenInViewer";
        public const string BREW_DEFAULT_OPENINVIEWER = "1";
        public const string _3DBACKGROUND = "3DBackground";
        public const string _3DBACKGROUND_DEFAULT = "-1";
        public const string _3DLIGHTING = "3DLighting";
        public const string _3DLIGHTING_DEFAULT = "11";

        private IAnalytics _analytics = UtilitiesFactory.Worker.GetAnalytics();
        public bool openedAnalytics;
        /// <summary>
        /// Static, so log opening, TLS setup and analytics start run only for the first instance in
        /// the process; openedAnalytics stays false on every later instance.
        /// </summary>
        private static bool m_bOpenLogFile = true;

        /// <summary>
        /// Set only by DoGenerateU3DFileStub. UpdateProgressForm and DoGenerateU3DFile cast it to
        /// FormProgress, so the stub must run first with such a form.
        /// </summary>
        private IProgressCallback m_oCallback;

        /// <summary>
        /// Set by any hidden SetGroupInfo and cleared only when EndGroup brings the nesting level
        /// back to zero, so faces and edges inside nested visible groups of a hidden group are
        /// still marked hidden.
        /// </summary>
        private bool m_bHiddenGroup = false;
        private bool m_bHiddenComponentDefinition = false;
        private bool m_bColorByLayer;

        /// <summary>
        /// Each inner list holds faces of one definition that share one named color (see
        /// DivideComponentByMaterial); each inner list later becomes one mesh resource.
        /// </summary>
        private List<List<GeometryInfo>> m_oComponents = new List<List<GeometryInfo>>(); // keep components with same material together
        /// <summary>
        /// Each inner list holds all edges recorded between two EndComponent calls.
        /// </summary>
        private List<List<GeometryInfo>> m_oEdgeComponents = new List<List<GeometryInfo>>();
        /// <summary>
        /// Faces recorded since the last EndComponent, waiting to be split by material.
        /// </summary>
        private List<GeometryInfo> m_oFaces = new List<GeometryInfo>();
        private List<GeometryInfo> m_oEdges = new List<GeometryInfo>();
        private Dictionary<string, Material> m_oMaterials = new Dictionary<string, Material>();
        /// <summary>
        /// Model-tree parent nodes by name, created on first request; their counters keep growing
        /// across the whole generation.
        /// </summary>
        private Dictionary<string, ParentNode> m_oU3DParentNodes = new Dictionary<string, ParentNode>();
        private Dictionary<string, Layer> m_oLayers = new Dictionary<string, Layer>();
        /// <summary>
        /// Unit code to image offset, filled once by InitImageOffsets and read by GetImageFace.
        /// </summary>
        private Dictionary<int, double> m_oImageOffsets = new Dictionary<int, double>();
        private List<ComponentInfo> m_oComponentInstances = new List<ComponentInfo>();
        /// <summary>
        /// AddFace and DoAddEdge record Count - 1 of this list as the group transform index of the
        /// current face or edge.
        /// </summary>
        private List<string> m_oGroupTransforms = new List<string>();
        /// <summary>
        /// Group node names already added to the U3D node palette, including "Geometry";
        /// UpdateModelTreeGroup checks it so no group is added twice.
        /// </summary>
        private List<string> m_oGroupsIn3DModelTree = new List<string>();
        /// <summary>
        /// Resource names already built. A second instance of the same component finds its mesh or
        /// line set name here and reuses it instead of building another.
        /// </summary>
        private List<string> m_oBlockClodMeshNames = new List<string>();
        /// <summary>
        /// Empty means every component is shown; AddObjectToU3D otherwise keeps only components
        /// named here.
        /// </summary>
        private List<string> m_oComponentsToDisplay = new List<string>();
        /// <summary>
        /// Non-identity transforms of the groups currently open, innermost on top; geometry and
        /// instances copy it when they are created.
        /// </summary>
        private Stack<string> m_oGroupTransformStack = new Stack<string>();
        /// <summary>
        /// One entry per open group telling EndGroup whether that group pushed a transform, so a
        /// group with an empty transform pops nothing.
        /// </summary>
        private Stack<bool> m_oGroupPushedStack = new Stack<bool>();
        /// <summary>
        /// Model-tree parent names during the instance recursion; UpdateModelTreeGroup peeks it to
        /// parent newly created group nodes.
        /// </summary>
        private Stack<string> m_sModelTreeParentGroupNodeNames = new Stack<string>();

        private int m_GroupLevel = 0;

        protected BBMatrix44 m_oCameraToWorld = BBMatrix44.Identity;
        protected int m_iLinesetCount = 0;
        protected Dictionary<string, KeyValuePair<string, U3DBlockModelNode>> m_oTypeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();  // node name, node, id
        protected Dictionary<string, int> m_oNamesList = new Dictionary<string, int>(); // mapping between object name and modifier index
        protected Dictionary<string, int> m_oMatterialDescription = new Dictionary<string, int>(); // mapping between material name and material index
        /// <summary>
        /// Counts mesh and line set resources added to the file.
        /// </summary>
        private int m_iObjCount = 0;

        private string m_sComponentName = string.Empty;
        /// <summary>
        /// Per-face buffers filled by AddVertex and AddTextureCoordinates and emptied by EndFace.
        /// </summary>
        private List<BBVector3> m_oFace = new List<BBVector3>();
        private List<BBVector2> m_oTextureCoordinate = new List<BBVector2>();
        private List<BBVector2> m_oBackTextureCoordinate = new List<BBVector2>();

        /// <summary>
        /// Split on '|': eye, target and up as "x,y,z", then "1" for perspective, then the field of
        /// view, then the orthographic height (see UpdateCamera and AddViewNode).
        /// </summary>
        private string m_sCamera = string.Empty;
        private string m_sGroupTransform = string.Empty;
        private string m_sFilename = string.Empty;

        private BBMatrix44 m_oTransformMatrix = BBMatrix44.Identity;
        private const string TEMP_FOLDER = @"Temp\Mirilix Software";
        /// <summary>
        /// Row-by-row 4x4 identity as text; transforms are compared with it as strings, not as
        /// numbers.
        /// </summary>
        private const string IDENTITY = "1,0,0,0,0,1,0,0,0,0,1,0,0,0,0,1";

        public static readonly string BREWERY_REG_KEY_SKETCHUP = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\Sketchup.Plugin";
        public static readonly string REG_KEY_PLUGINS_SKETCHUP = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Sketchup";

        public ILogger Logger;

        /// <summary>
        /// The first instance opens the log, enables TLS and starts analytics. Every instance
        /// subscribes DoGenerateU3DFile to GenerateU3DEvent, so a stub invocation reaches it.
        /// </summary>
        public _3DModel()
        {
            Logger = UtilitiesFactory.Worker.GetLogger();
            if (m_bOpenLogFile)
            {
                m_bOpenLogFile = false;
                UtilitiesFactory.Worker.OpenLog(Logger, @"PbPlusSketchup.log", CoreLocBind.Strings.SubProductSketchup + " v" + UtilitiesFactory.Worker.GetBrand().BuildVersion + " dll:" + Version());

                try
                {
                    // |= adds TLS 1.1 and 1.2 without dropping protocols already enabled; a
                    // failure is only logged and construction goes on.
                    System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                }
                catch (Exception ex)
                {
                    Logger.Err("Initialize", "Unable to set TLS 1.2", ex);
                }

                _analytics.Start(new KeyValuePair<string, string>[] { new KeyValuePair<string, string>("pluginVer", SketchupVersion()) });
                openedAnalytics = true;
            }

            this.GenerateU3DEvent += new GenerateU3DDelegate(this.DoGenerateU3DFile);

            InitComponentsToDisplay();     
            InitImageOffsets();
        }

        private void InitComponentsToDisplay()
        {
        }

        public void SetCamera(string pCamera)
        {
            m_sCamera = pCamera;
        }

        public bool ProcessingLinkedFiles
        {
            // set by PdfDoc-ImportSketchupFileForCopy
            get;
            set;
        }

        /// <summary>
        /// The form must implement IProgressCallback, otherwise the cast throws before anything is
        /// generated.
        /// </summary>
        public bool DoGenerateU3DFileStub(string fileName, int postprocessing, System.Windows.Forms.Form pCallback)
        {
            m_oCallback = (IProgressCallback)pCallback;

            // Control.Invoke runs the event synchronously on the form's UI thread with the file
            // name and postprocessing value. The handler's result is discarded and the stub always
            // returns true.
            pCallback.Invoke(GenerateU3DEvent, new object[] { fileName, postprocessing });
            return true;
        }

        private bool IsDefaultPinkLayerColor(BBColor4 pColor)
        {
            // Red must equal 1 exactly, and green and blue must each be within 0.01 of 0.33. For
            // example (1, 0.335, 0.325) matches, but (1, 0.3, 0.33) does not, since 0.03 is not
            // below 0.01.
            return (pColor.Red == 1 && Math.Abs(0.33 - pColor.Green) < 0.01 && Math.Abs(0.33 - pColor.Blue) < 0.01);
        }

        /// <summary>
        /// Keys 0 to 4 are the unit codes AddImage receives; any other code falls back to the 0.11
        /// default in GetImageFace. The Count guard stops a second call from throwing on duplicate
        /// keys.
        /// </summary>
        private void InitImageOffsets()
        {
            //    Fathom                         1.8288      
            //    Foot                           0.3048      
            //    Foot (Benoit 1895 A)           0.304800608 	...
            //    Foot US                        0.304800609600609 	...
            //    Inch                           0.0254      
            //    Metre                          1           
            //    Mile (Statute)                 1609.344         
            //    Millimetre                     0.001       
            //    Yard                           0.9144      
            if (m_oImageOffsets.Count > 0)
            {
                return;
            }

            m_oImageOffsets.Add(0, 0.11); //meter
            m_oImageOffsets.Add(1, 0.009167);
            m_oImageOffsets.Add(2, 2.7940);
            m_oImageOffsets.Add(3, 0.2794);
            m_oImageOffsets.Add(4, 0.002794);
        }

        /// <summary>
        /// A material of that name wins over a layer of the same name. A layer's color is used only
        /// when it is not the default pink; otherwise pColor is left as passed in.
        /// </summary>
        private void UpdateColor(string pMaterial, ref BBColor4 pColor)
        {
            // update material color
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
        /// Names the material resource after the geometry's named color, or "Edges", or
        /// "MaterialNone". It then creates one material and one lit texture shader per distinct
        /// name, caches the shader index in m_oMatterialDescription, binds the node to
        /// "shader_&lt;index&gt;" and returns the index. Edge calls pass a null GeometryInfo, so
        /// every line set gets the "Edges" material and shares its shader.
        /// </summary>
        protected int DoAttachShaderModifier(U3DFile u3d, U3DBlockModelNode newModelNode, bool pIsEdge, GeometryInfo pGeometryInfo, ComponentInfo pComponentInfo, out BBColor4 diffuseColor)
        {
            U3DBlockMaterialResource newMaterialResource = U3DBlockMaterialResource.GetDefault(null);
            float opacity = pIsEdge ? 0 : 1;
            float diffuseColorK = pIsEdge ? 0 : 1;
            float specularColor = pIsEdge ? 0 : 1;

            string namedColor = string.Empty;
            if (pGeometryInfo != null && !String.IsNullOrEmpty(pGeometryInfo.GetNamedColor(pComponentInfo, m_bColorByLayer)))
            {
                namedColor = pGeometryInfo.GetNamedColor(pComponentInfo, m_bColorByLayer);
            }

            Material m = null;
            // Material is looked up by the same key as namedColor; m stays null when the key is a
            // layer name or unknown.
            if (pGeometryInfo != null && m_oMaterials.ContainsKey(pGeometryInfo.GetNamedColor(pComponentInfo, m_bColorByLayer)))
            {
                m = m_oMaterials[pGeometryInfo.GetNamedColor(pComponentInfo, m_bColorByLayer)];
            }

            if (!String.IsNullOrEmpty(namedColor))
            {
                newMaterialResource.SetName(namedColor);
            }
            else if (pIsEdge)
            {
                newMaterialResource.SetName("Edges");
            }
            else
            {
                newMaterialResource.SetName("MaterialNone");
            }

            // Starts from the default four components, which UpdateColor may replace; RGB then
            // goes to the diffuse color and the fourth component to opacity.
            BBColor4 diffuseColor4 = new BBColor4(1, opacity, diffuseColorK, specularColor);
            UpdateColor(namedColor, ref diffuseColor4);

            newMaterialResource.DiffuseColor = new BBColor4(diffuseColor4.Red, diffuseColor4.Green, diffuseColor4.Blue);
            newMaterialResource.Opacity = diffuseColor4.Alpha;

            // Returned so DoInsertPolyLine can give every line vertex this color.
            diffuseColor = newMaterialResource.DiffuseColor;

            int shaderIndex = 0;
            string materialName = newMaterialResource.Name;
            // Only the first use of a material name creates palette entries, so its texture comes
            // from whichever geometry used that name first.
            if (!m_oMatterialDescription.ContainsKey(materialName))
            {
                shaderIndex = u3d.MaterialResourcePalette.Count - 1;
                m_oMatterialDescription.Add(materialName, shaderIndex);
                u3d.MaterialResourcePalette.Add(newMaterialResource.Name, newMaterialResource);

                //  add new lit texture shader
                U3DBlockLitTextureShader newLitTextureShader = U3DBlockLitTextureShader.GetDefault(null);
                newLitTextureShader.SetName("shader_" + shaderIndex);
                newLitTextureShader.SetMaterialName(newMaterialResource.Name); // match to material name

                if (pGeometryInfo != null)
                {
                    // texture
                    if (m != null)
                    {
                        // add extra texture information 
                        if (!String.IsNullOrEmpty(m.m_sTexturePath))
                        {
                            // Texture paths are stored relative to the temp folder; a missing file
                            // is only logged, and the shader is added without a texture.
                            string pngFileName = Path.Combine(GetTempFolder(), m.m_sTexturePath);
                            if (File.Exists(pngFileName))
                            {
                                // Eight texture slots, of which only slot 0 is filled.
                                U3DTextureInformation[] newShaderTextures = new U3DTextureInformation[8];
                                newShaderTextures[0] = BuildU3DTextureInformation(u3d, pGeometryInfo, pComponentInfo); // if I have more than one texture make the change
                                newLitTextureShader.SetTextureInformation(newShaderTextures);
                            }
                            else
                            {
                                Logger.Debug("3DModel.DoAttachShaderModifier", "Texture file not found: " + pngFileName);
                            }
                        }
                    }
                }
                u3d.LitTextureShaderResourcePalette.Add(newLitTextureShader.Name, newLitTextureShader);
            }
            else
            {
                shaderIndex = m_oMatterialDescription[materialName];
            }

            // Runs for new and cached materials alike, so every node is bound to a shader, with
            // both mesh and line attributes.
            newModelNode.SetShadingModifier("shader_" + shaderIndex, ShaderAttribFlags.Mesh | ShaderAttribFlags.Line);

            return shaderIndex;
        }

        /// <summary>
        /// Adds a new texture resource holding the material's image re-encoded as PNG bytes,
        /// whatever format the file had, and returns blend info naming it. The lookup key must
        /// already be in m_oMaterials; DoAttachShaderModifier checks this before calling.
        /// </summary>
        private U3DTextureInformation BuildU3DTextureInformation(U3DFile pFile, GeometryInfo pGeometryInfo, ComponentInfo pComponentInfo)
        {
            // Named from the current palette size, so textures come out as texture_0, texture_1
            // and so on.
            string newTextureName = "texture_" + pFile.TextureResourcePalette.Count;

            U3DBlockTextureResource newTextureResource = U3DBlockTextureResource.GetDefault(pFile);
            newTextureResource.SetName(newTextureName);

            // texture
            string pngFileName = Path.Combine(GetTempFolder(), m_oMaterials[pGeometryInfo.GetNamedColor(pComponentInfo, m_bColorByLayer)].m_sTexturePath);
            // Bitmap reads the file from disk; saving to the memory stream produces the bytes the
            // continuation block embeds.
            Bitmap imgPng = new Bitmap(pngFileName);
            MemoryStream imgStream = new MemoryStream();
            imgPng.Save(imgStream, System.Drawing.Imaging.ImageFormat.Png);
            imgPng.Dispose();
            byte[] imgByteArray = imgStream.ToArray();
            imgStream.Close();

            U3DBlockTextureContinuation newTextureContinuation = new U3DBlockTextureContinuation(pFile, newTextureName, imgByteArray);
            newTextureResource.SetContinuation(newTextureContinuation);
            pFile.TextureResourcePalette.Add(newTextureName, newTextureResource);

            U3DTextureInformation newShaderTexture = new U3DTextureInformation(newTextureName);
            newShaderTexture.BlendFunction = U3DTextureInformation.BlendFunctionType.Multiple;

            return newShaderTexture;
        }

        /// <summary>
        /// Values 0 to 3 fill the first row, 4 to 7 the second, and so on. Fewer than 16
        /// comma-separated values throw IndexOutOfRangeException, and non-numeric text throws
        /// FormatException.
        /// </summary>
        private BBMatrix44 GetTransformationMatrix(string pStrMatrix)
        {
            string[] values = pStrMatrix.Split(',');
            BBMatrix44 ret = BBMatrix44.Identity;
            ret.M11 = Convert.ToDouble(values[0], CultureInfo.InvariantCulture);
            ret.M12 = Convert.ToDouble(values[1], CultureInfo.InvariantCulture);
            ret.M13 = Convert.ToDouble(values[2], CultureInfo.InvariantCulture);
            ret.M14 = Convert.ToDouble(values[3], CultureInfo.InvariantCulture);

            ret.M21 = Convert.ToDouble(values[4], CultureInfo.InvariantCulture);
            ret.M22 = Convert.ToDouble(values[5], CultureInfo.InvariantCulture);
            ret.M23 = Convert.ToDouble(values[6], CultureInfo.InvariantCulture);
            ret.M24 = Convert.ToDouble(values[7], CultureInfo.InvariantCulture);

            ret.M31 = Convert.ToDouble(values[8], CultureInfo.InvariantCulture);
            ret.M32 = Convert.ToDouble(values[9], CultureInfo.InvariantCulture);
            ret.M33 = Convert.ToDouble(values[10], CultureInfo.InvariantCulture);
            ret.M34 = Convert.ToDouble(values[11], CultureInfo.InvariantCulture);

            ret.M41 = Convert.ToDouble(values[12], CultureInfo.InvariantCulture);
            ret.M42 = Convert.ToDouble(values[13], CultureInfo.InvariantCulture);
            ret.M43 = Convert.ToDouble(values[14], CultureInfo.InvariantCulture);
            ret.M44 = Convert.ToDouble(values[15], CultureInfo.InvariantCulture);

            return ret;
        }

        /// <summary>
        /// Cached by name, so a parent's m_count keeps counting across every later request for that
        /// name.
        /// </summary>
        private ParentNode GetU3DParentNode(string pName)
        {
            if (m_oU3DParentNodes.ContainsKey(pName))
            {
                return m_oU3DParentNodes[pName];
            }
            else
            {
                // create a parent node
                ParentNode node = new ParentNode(new U3DParentNode(pName));
                m_oU3DParentNodes[pName] = node;
                return node;
            }
        }

        private U3DBlockGroupNode AddModelTreeGroupNode(U3DFile pU3DFile, string pName)
        {
            U3DBlockGroupNode groupNode = new U3DBlockGroupNode(pName); // this name is for reading the U3D file in Adobe Reader's Model Tree
            pU3DFile.NodePalette.Add(pName, groupNode);
            m_oGroupsIn3DModelTree.Add(pName);
            return groupNode;
        }

        /// <summary>
        /// Maps an empty definition name to "Geometry". The first time a definition name is seen,
        /// it creates its group node under the name on top of m_sModelTreeParentGroupNodeNames.
        /// "Geometry" is already registered by DoGenerateU3DFile, so root geometry never peeks that
        /// stack.
        /// </summary>
        private string UpdateModelTreeGroup(string pComponentName, U3DFile pU3DFile)
        {
            string groupNodeName = Get3DModelTreeGroupName(pComponentName);
            if (!String.IsNullOrEmpty(groupNodeName)
                && !m_oGroupsIn3DModelTree.Contains(groupNodeName))
            {
                U3DBlockGroupNode groupNode = AddModelTreeGroupNode(pU3DFile, groupNodeName);
                //add in the parent node
                ParentNode node = GetU3DParentNode(m_sModelTreeParentGroupNodeNames.Peek());
                groupNode.SetParentNode(node.m_U3DParentNode);
            }

            return groupNodeName;
        }

        /// <summary>
        /// Creates a model node named after its parent group's counter and parents it with the
        /// given transform.
        /// </summary>
        private U3DBlockModelNode AddNewModelNode(U3DFile pU3DFile, ref string pName, string modelTreeGroupName, BBMatrix44 pComponentTransform, bool pIsComponent)
        {
            ParentNode parentGroupNode = GetU3DParentNode(modelTreeGroupName);
            // For example, with modelTreeGroupName "Geometry" and pName "Object", two calls
            // produce "Object 0" and "Object 1".
            string newName = pName + " " + parentGroupNode.m_count;
            // For plain geometry the caller's name becomes the numbered node name, so each node
            // gets its own resource. For components it stays unnumbered, so every instance's node
            // refers to one shared resource name, such as "Door Wood".
            if (!pIsComponent)
            {
                pName = newName;
            }

            parentGroupNode.m_count++;
            U3DBlockModelNode newModelNode = new U3DBlockModelNode(newName, pName);
            // The parent carries the instance transform, placing a shared mesh differently for
            // each instance.
            U3DParentNode parentNode = new U3DParentNode(modelTreeGroupName, pComponentTransform);
            newModelNode.SetParentNode(parentNode);
            pU3DFile.NodePalette.Add(newName, newModelNode);

            return newModelNode;
        }

        /// <summary>
        /// Builds one triangle-mesh resource from faces sharing a material: filters nothing itself,
        /// creates the model node and shader, and then skips the mesh when a component already has
        /// it. Otherwise it concatenates vertices, indexes them in order and groups each three
        /// indices into a face. For example, two faces with 3 and 6 vertices give 9 positions,
        /// indices 0 to 8 and three triangles.
        /// </summary>
        protected void DoInsert3DObject(U3DFile u3d, string parent, List<GeometryInfo> pObject, BBMatrix44 pComponentTransform, ComponentInfo pComponentInfo)
        {
            if (pObject.Count == 0)
            {
                return;
            }

            U3DBlockModelNode newModelNode;
            // The group node must exist before the model node is parented under it.
            string groupNodeName = UpdateModelTreeGroup(pObject[0].m_sComponentName, u3d); // this is needed for nested groups

            bool isComponent = !String.IsNullOrEmpty(pObject[0].m_sComponentName);  // matters for displaying the Model Tree info related to each item in U3D File
            // When the transform mirrors, it is baked into the vertices with reversed winding and
            // the node gets identity. The "B<n> " tag uses the count of built resources, so with 5
            // already built the name becomes "Door B5 Wood" and the mirrored instance gets its own
            // mesh instead of the shared one.
            bool isNegativelyScaled = MatrixUtil.NegativelyScaled(pComponentTransform);

            string buggyBlockNameMod = String.Empty;
            if (isNegativelyScaled)
            {
                buggyBlockNameMod = "B" + m_oBlockClodMeshNames.Count + " ";
            }
            
            // Plain geometry is always called "Object" before AddNewModelNode numbers it.
            string modelName = !isComponent ? "Object" : pObject[0].m_sComponentName + " " + buggyBlockNameMod + pObject[0].GetNamedColor(pComponentInfo, m_bColorByLayer);
            string textureFileName = String.Empty;
            Material m = null;
            if (m_oMaterials.ContainsKey(pObject[0].GetNamedColor(pComponentInfo, m_bColorByLayer)))
            {
                m = m_oMaterials[pObject[0].GetNamedColor(pComponentInfo, m_bColorByLayer)];
                textureFileName = m.m_sTexturePath;
            }

            // Create new modelnode if not exist
            BBMatrix44 transform = isNegativelyScaled ? BBMatrix44.Identity : pComponentTransform;

            newModelNode = AddNewModelNode(u3d, ref modelName, groupNodeName, transform, isComponent);

            BBColor4 color4;
            int materialIndex = DoAttachShaderModifier(u3d, newModelNode, false, pObject[0], pComponentInfo, out color4);

            // Don't continue to create a new Mesh CLOD if is an instanced component avoid duplicate.
            if (!String.IsNullOrEmpty(pObject[0].m_sComponentName)
                && m_oBlockClodMeshNames.Contains(modelName))
            {
                return;
            }

            m_oBlockClodMeshNames.Add(modelName);

            List<U3DBaseFace> facePalette = new List<U3DBaseFace>();
            List<BBVector3> verts = new List<BBVector3>();
            List<U3DTextureCoord> uvPalette = new List<U3DTextureCoord>();
            List<uint[]> uvIndex = new List<uint[]>(); // texture coordinate indices for each vertex

            List<int> vertexIndices = new List<int>();
            foreach (GeometryInfo pFace in pObject)
            {
                UpdateVertices(isNegativelyScaled, pFace, pComponentTransform, verts);

                // UVs are collected only when the material has a texture path; otherwise the UV
                // palette stays empty and every corner gets an empty index array.
                if (!String.IsNullOrEmpty(textureFileName))
                {
                    foreach (BBVector2 uv in pFace.m_oTextureCoords)
                    {
                        AddTextureCoord(uv.X, uv.Y, ref uvPalette);
                    }
                }

                // Index in verts of this face's first vertex, since UpdateVertices has just
                // appended its vertices.
                int index = verts.Count - pFace.m_oVertices.Count;
                for (int i = index; i < verts.Count; i++)
                {
                    vertexIndices.Add(i);

                    if (!String.IsNullOrEmpty(textureFileName))
                    {
                        List<uint> uvs = new List<uint>();
                        // The UV index equals the vertex index, which relies on each face adding
                        // as many UVs as vertices, in the same order.
                        uvs.Add((uint)i);
                        uvIndex.Add(uvs.ToArray());
                    }
                    else
                    {
                        uvIndex.Add(new uint[] { });
                    }
                        
                }
            }

            BBVector3[] vertices = verts.ToArray();

            // add new faces    
            int totalFaces = 0;
            if (vertexIndices != null)
            {
                // Integer division drops one or two leftover indices; for example, 10 indices give
                // 3 triangles.
                totalFaces = vertexIndices.Count() / 3;
            }

            // add new faces to model node
            int faceIdx = 0;
            for (int j = 0; j < totalFaces; j++, faceIdx += 3)
            {                
                U3DBaseCornerInfo[] corners = new U3DBaseCornerInfo[3];
                corners[0] = new U3DBaseCornerInfo();
                corners[0].PositionIndex = Convert.ToUInt32(vertexIndices[faceIdx]);
                // No normals are passed to the mesh block, so every corner uses normal index 0.
                corners[0].NormalIndex = 0;
                corners[0].TextureCoordIndex = uvIndex[faceIdx];

                corners[1] = new U3DBaseCornerInfo();
                corners[1].PositionIndex = Convert.ToUInt32(vertexIndices[faceIdx + 1]);
                corners[1].NormalIndex = 0;
                corners[1].TextureCoordIndex = uvIndex[faceIdx + 1];

                corners[2] = new U3DBaseCornerInfo();
                corners[2].PositionIndex = Convert.ToUInt32(vertexIndices[faceIdx + 2]);
                corners[2].NormalIndex = 0;
                corners[2].TextureCoordIndex = uvIndex[faceIdx + 2];

                // Create faceinfo
                U3DBaseFace facePaletteEntry = new U3DBaseFace(0, corners);

                facePalette.Add(facePaletteEntry);
            }

            int faceCount = facePalette.Count;

            // Happens when every face was filtered out; the model node and shader created above
            // remain in the file.
            if (faceCount == 0)
            {
                return;
            }

            // new shading descriptions          
            U3DShadingDescription shadingDscr = new U3DShadingDescription();
            // The stored shading ID is the shader index plus one.
            shadingDscr.OriginalShadingID = (uint)(materialIndex + 1);
            if (!String.IsNullOrEmpty(textureFileName))
            {
                List<uint> uintList = new List<uint>();
                // One texture layer with two-component (u, v) coordinates.
                uintList.Add(2);

                shadingDscr.TextureCoordDimensions = uintList;
            }

            // create model node
            U3DBlockRightHemisphere newMGGBlock = new U3DBlockRightHemisphere(
                u3d, modelName, new List<U3DShadingDescription>() { shadingDscr },
                vertices, null, facePalette.ToArray(), new BBColor4[] { }, new BBColor4[] { },
                uvPalette.ToArray());

            u3d.ModelResourcePalette.Add(modelName, newMGGBlock);
            m_iObjCount++;          
        }

        /// <summary>
        /// Appends a face's vertices to pVertices. For mirrored geometry the transform is applied
        /// here and the order is reversed, so (a, b, c) becomes (T·c, T·b, T·a) and the faces keep
        /// facing outward. Otherwise vertices go in untransformed, because the node's parent
        /// carries the transform.
        /// </summary>
        private void UpdateVertices(bool pIsNegativelyScaled, GeometryInfo pFace, BBMatrix44 pTransform, List<BBVector3> pVertices)
        {
            // reverse wind mesh if negatively scaled
            if (pIsNegativelyScaled)
            {
                BBVector3[] vertices = pFace.m_oVertices.ToArray();
                DoTransformVertices(ref vertices, pTransform);

                List<BBVector3> verts = vertices.ToList();
                verts.Reverse();

                pVertices.AddRange(verts);
            }
            else
            {
                pVertices.AddRange(pFace.m_oVertices);
            }
        }

        private void AddTextureCoord(double pU, double pV, ref List<U3DTextureCoord> pTextureCoords)
        {
            U3DTextureCoord uvPaletteEntry = new U3DTextureCoord();
            uvPaletteEntry.U = pU;
            uvPaletteEntry.V = pV;
            pTextureCoords.Add(uvPaletteEntry);
        }

        /// <summary>
        /// Builds one line set from edge vertex pairs, where each consecutive pair of positions is
        /// one line. It shares the "Edges" shader, gives every position the shader's diffuse color,
        /// and skips the resource when a component's line set already exists.
        /// </summary>
        protected void DoInsertPolyLine(U3DFile u3d, List<GeometryInfo> pEdges, BBMatrix44 pComponentTransform, ComponentInfo pComponentInfo)
        {
            if (pEdges.Count == 0)
            {
                return;
            }

            List<BBVector3> vertices = new List<BBVector3>();            
            foreach (GeometryInfo pEdge in pEdges)
            {
                vertices.AddRange(pEdge.m_oVertices);
            }

            // a line needs a pair of positions
            if (vertices.Count % 2 == 1)
            {
                // Duplicates the last point, so the final line has zero length; for example, 5
                // positions become 6, which is 3 lines.
                vertices.Add(vertices[vertices.Count - 1]);
            }

            string Model_Name = "Surface";
            string groupNodeName = UpdateModelTreeGroup(pEdges[0].m_sComponentName, u3d);
            // Root edges have an empty definition name, so the name is " Edges" with a leading
            // space, which AddNewModelNode then numbers.
            Model_Name = pEdges[0].m_sComponentName + " Edges";
                   
            m_iLinesetCount++;

            BBMatrix44 trans = BBMatrix44.Identity;
            // apply transform
            trans = m_oTransformMatrix;

            bool isComponent = !String.IsNullOrEmpty(pEdges[0].m_sComponentName);
            U3DBlockModelNode newModelNode = AddNewModelNode(u3d, ref Model_Name, groupNodeName, pComponentTransform, isComponent);

            string resourceName = Model_Name;

            BBColor4 diffuseColor;
            // A null GeometryInfo makes DoAttachShaderModifier choose the "Edges" material.
            int materialIndex = DoAttachShaderModifier(u3d, newModelNode, true, null, pComponentInfo, out diffuseColor);

            // don't continue to create a new lineset if it is the same lineset of the base component.
            if (!String.IsNullOrEmpty(pEdges[0].m_sComponentName)
                && m_oBlockClodMeshNames.Contains(Model_Name))
            {
                return;
            }

            m_oBlockClodMeshNames.Add(Model_Name);                

            // add lineset to each model node
            // createlineset
            BBVector3[] newVertices = vertices.ToArray();
            if (!trans.IsIdentity())
            {
                BBVector3.TransformCoordinate(ref newVertices, ref trans);
            }

            U3DBlockLineSet newMGGBlock = (U3DBlockLineSet)U3DBlockLineSet.GetDefault(null);
            int len = newVertices.Length;
            BBVector3[] newVertices2 = new BBVector3[len];
            for (int i = 0; i < len; i++)
            {
                newVertices2[i] = new BBVector3(newVertices[i].X, newVertices[i].Y, newVertices[i].Z);
            }

            newMGGBlock.Positions = newVertices2;
            newMGGBlock.PositionCount = (uint)newVertices.Length;
            // Two positions per line; for example, 6 positions give 3 lines.
            newMGGBlock.LineSetDescription.LineCount = newMGGBlock.PositionCount / 2;
            newMGGBlock.LineSetDescription.PositionCount = newMGGBlock.PositionCount;

            // get default continuation
            U3DBlockLineSetContinuation lineCont = new U3DBlockLineSetContinuation(newMGGBlock, resourceName, newMGGBlock.Positions);
            newMGGBlock.SetContinuation(lineCont);
            newMGGBlock.SetName(Model_Name);

            // Every position gets the same color, and both the array and the list form are filled.
            newMGGBlock.DiffuseColors = new BBColor4[newMGGBlock.PositionCount];
            newMGGBlock.DiffuseColorsList = new System.Collections.Generic.List<BBColor4>();
            for (int jdx = 0; jdx < (long)newMGGBlock.PositionCount; jdx++)
            {
                newMGGBlock.DiffuseColors[jdx] = diffuseColor;
                newMGGBlock.DiffuseColorsList.Add(diffuseColor);
            }

            newMGGBlock.LineSetDescription.DiffuseColorCount = newMGGBlock.PositionCount;
            newMGGBlock.DiffuseCount = newMGGBlock.PositionCount;

            // Each line's color indices point at the entries with the same indices as its
            // positions, which works because the color count equals the position count.
            foreach (U3DNewLineInfo ln_arg in newMGGBlock.LineInfo)
            {
                ln_arg.HasDiffuseColors[0] = true;
                ln_arg.HasDiffuseColors[1] = true;
                ln_arg.DiffuseColorIndices[0] = ln_arg.FirstPositionIndex;
                ln_arg.DiffuseColorIndices[1] = ln_arg.SecondPositionIndex;
            }

            // new shading descriptions
            U3DShadingDescription shadingDscr = new U3DShadingDescription();
            // Diffuse shading makes the per-vertex line colors take effect.
            shadingDscr.Attributes = U3DShadingDescription.ShadingFlags.Diffuse;
            shadingDscr.OriginalShadingID = (uint)(materialIndex + 1);

            newMGGBlock.LineSetDescription.AddShadingDescription(shadingDscr);

            // add new resouce to U3D
            u3d.ModelResourcePalette.Add(newMGGBlock.Name, newMGGBlock);                   
            m_iObjCount++;
        }

        /// <summary>
        /// Does nothing for identity; otherwise it transforms the array in place.
        /// </summary>
        private void DoTransformVertices(ref BBVector3[] pVertices, BBMatrix44 pTransformationMatrix)
        {
            if (pTransformationMatrix.IsIdentity())
            {
                return;
            }

            BBMatrix44 pTransformationMatrix2 = pTransformationMatrix;
            BBVector3.TransformCoordinate(ref pVertices, ref pTransformationMatrix2);
        }

        /// <summary>
        /// Builds a new GeometryInfo with the transformed vertices and the other fields copied. Its
        /// group transforms are recaptured from the current m_oGroupTransformStack, not copied from
        /// the source.
        /// </summary>
        private void TransformGeometryInfo(List<BBVector3> pVertices, BBMatrix44 pTransformationMatrix, GeometryInfo pGeometryInfo, ref List<GeometryInfo> pComponent)
        {
            BBVector3[] vertices = pVertices.ToArray();
            DoTransformVertices(ref vertices, pTransformationMatrix);
            GeometryInfo gi = new GeometryInfo(vertices.ToList(), pGeometryInfo.m_oTextureCoords, pGeometryInfo.m_sMaterial, pGeometryInfo.m_sComponentName, pGeometryInfo.m_sLayer, pGeometryInfo.m_nGroupTransformIndex, pGeometryInfo.m_id, pGeometryInfo.m_bHidden, m_oGroupTransformStack);
            pComponent.Add(gi);
        }

        /// <summary>
        /// Multiplies the matrices in list order onto pMatrix, skipping identity strings; for
        /// example, starting from identity with [A, B] gives A·B.
        /// </summary>
        private void DoUpdateMatrix(List<string> pTransforms, ref BBMatrix44 pMatrix)
        {
            foreach (string transformString in pTransforms)
            {
                if (transformString != IDENTITY)
                {
                    BBMatrix44 mat = GetTransformationMatrix(transformString);
                    pMatrix = pMatrix * mat;
                }
            }
        }

        /// <summary>
        /// A null list leaves the matrix unchanged, which happens for root geometry, where the
        /// caller passes null transforms.
        /// </summary>
        private void UpdateMatrix(List<string> pTransforms, ref BBMatrix44 pMatrix)
        {
            if (pTransforms != null)
            {
                DoUpdateMatrix(pTransforms, ref pMatrix);
            }
        }

        /// <summary>
        /// Bakes only the group transforms captured when the face was recorded into its vertices;
        /// the instance transform comes later through the model node's parent.
        /// </summary>
        private void InsertTransformedComponents(U3DFile u3d, GeometryInfo pGeometryInfo, bool pIsFace, ComponentInfo pComponentInfo,  List<string> pTransforms, ref List<GeometryInfo> pComponent) 
        {
            BBVector3[] vertices = pGeometryInfo.m_oVertices.ToArray();
            List<BBVector3> verts = vertices.ToList();
            BBMatrix44 matrix = BBMatrix44.Identity;
            DoUpdateMatrix(pGeometryInfo.m_oGroupTransforms, ref matrix);
            TransformGeometryInfo(verts, matrix, pGeometryInfo, ref pComponent);
        }

        /// <summary>
        /// Produces the same list-order product as DoUpdateMatrix, starting from the first matrix,
        /// and bakes it into a copy of the geometry.
        /// </summary>
        private void ApplyGroupTransform(GeometryInfo pGeometryInfo, ref List<GeometryInfo> pListGeometryInfo)
        {
            // add group/block transformations
            BBMatrix44 mat = BBMatrix44.Identity;
            foreach (string transformString2 in pGeometryInfo.m_oGroupTransforms)
            {
                BBMatrix44 matrix2 = GetTransformationMatrix(transformString2);
                if (mat.IsIdentity())
                {
                    mat = matrix2;
                }
                else
                {
                    mat *= matrix2;
                }
            }
                
            //add new geoinfo
            BBVector3[] vertices = pGeometryInfo.m_oVertices.ToArray();
            List<BBVector3> verts = vertices.ToList();
            TransformGeometryInfo(verts, mat, pGeometryInfo, ref pListGeometryInfo);
        }

        /// <summary>
        /// Walks instances depth-first. For each visible instance whose instance name equals
        /// pParent, it draws its definition's geometry with the current transforms. It then
        /// prepends the instance's own transforms, recurses with the definition name as the next
        /// parent and removes them again.
        /// </summary>
        private void AddComponentInstancesWithParent(U3DFile u3d, string pParent, bool pIsEdges, ref List<string> pTransforms)
        {
            string groupNodeName = Get3DModelTreeGroupName(pParent);
            if (m_oGroupsIn3DModelTree.Contains(groupNodeName))
            {
                // Makes this group the parent for group nodes created during the recursion; for
                // the root, "Geometry" is pushed.
                m_sModelTreeParentGroupNodeNames.Push(groupNodeName);
            }

            FindComponentInstancesWithParent finder = new FindComponentInstancesWithParent(pParent);
            List<ComponentInfo> ci = m_oComponentInstances.FindAll(new Predicate<ComponentInfo>(finder.HasParent));
            foreach (ComponentInfo comp in ci)
            {
                if (!comp.m_bHidden      // don't draw hidden components or components on a hidden layer
                    && IsLayerVisible(comp.m_sLayer))
                {
                    if (pIsEdges)
                    {
                        AddGeometriesToU3D(u3d, comp, pIsEdges, m_oEdgeComponents, pTransforms);
                    }
                    else
                    {
                        AddGeometriesToU3D(u3d, comp, pIsEdges, m_oComponents, pTransforms);
                    }

                    int nTransforms = comp.m_oTransformStrs.Count;
                    // The instance's own transforms go first, so the list runs from the nearest
                    // ancestor to the outermost one.
                    pTransforms.InsertRange(0, comp.m_oTransformStrs);
                    // Instances whose instance name equals this definition name are treated as its
                    // children.
                    AddComponentInstancesWithParent(u3d, comp.m_sComponentName, pIsEdges, ref pTransforms);
                    pTransforms.RemoveRange(0, nTransforms);
                }
            }

            // Pops only when the top entry equals pParent.
            if (pParent == m_sModelTreeParentGroupNodeNames.Peek())
            {
                m_sModelTreeParentGroupNodeNames.Pop();
            }
        }

        // this works on m_oEdgeComponents and m_oComponents
        private void DoAddGeometries(U3DFile u3d, bool pIsEdges, List<List<GeometryInfo>> pGeometries)
        {
            // add root edges or faces
            AddGeometriesToU3D(u3d, null, pIsEdges, pGeometries, null);

            // add edges or faces for each instanced component
            List<string> pTransforms = new List<string>();
            AddComponentInstancesWithParent(u3d, String.Empty, pIsEdges, ref pTransforms);
        }        

        /// <summary>
        /// Sends every inner list that belongs to the requested level. With no ComponentInfo, that
        /// is lists whose first element has no definition name; otherwise, lists whose definition
        /// name matches the instance. The same definition therefore draws once per instance. Inner
        /// lists are never empty, because AppendComponents drops empty ones.
        /// </summary>
        private void AddGeometriesToU3D(U3DFile u3d, ComponentInfo pComponentInfo, bool pIsEdges, List<List<GeometryInfo>> pGeometries, List<string> pTransforms)
        {
            foreach (List<GeometryInfo> pListGeometryInfo in pGeometries)
            {
                if (pComponentInfo == null
                    && String.IsNullOrEmpty(pListGeometryInfo[0].m_sComponentName) // This is the root level
                    || pComponentInfo != null
                    && pListGeometryInfo[0].m_sComponentName == pComponentInfo.m_sComponentName // looking for a specific component
                   )
                {
                    AddObjectToU3D(u3d, pListGeometryInfo, pIsEdges, pComponentInfo, pTransforms);
                }
            }
        }

        /// <summary>
        /// An empty or unregistered layer counts as hidden. Images use "Layer0", so they show only
        /// when a visible layer of that name was added.
        /// </summary>
        private bool IsLayerVisible(string pLayer)
        {
            bool isVisible = false;
            if (!String.IsNullOrEmpty(pLayer)
                && m_oLayers.ContainsKey(pLayer))
            {
                isVisible = m_oLayers[pLayer].m_bVisible;
            }

            return isVisible;
        }

        /// <summary>
        /// Own transform strings first, then the ancestors' through UpdateMatrix. An empty
        /// definition name means root geometry and gives identity; otherwise pComponentInfo must be
        /// non-null.
        /// </summary>
        private BBMatrix44 GetComponentInstanceTransform(string pComponentName, ComponentInfo pComponentInfo, List<string> pTransforms)
        {
            BBMatrix44 componentTransform = BBMatrix44.Identity;
            if (String.IsNullOrEmpty(pComponentName)) // no need to do anything.  The componentTransform will be identity matrix.
            {
                return componentTransform;
            }

            DoUpdateMatrix(pComponentInfo.m_oTransformStrs, ref componentTransform);
            UpdateMatrix(pTransforms, ref componentTransform);
            return componentTransform;

        }

        // this is the begining of the code that is related to actually create the U3D File.
        protected void AddObjectToU3D(U3DFile u3d, List<GeometryInfo> pListGeometryInfo, bool pisEdges, ComponentInfo pComponentInfo, List<string> pTransforms)
        {                      
            // Keeps only displayable, visible, non-hidden geometry and bakes in its group
            // transforms. It then computes the instance matrix from the first element's definition
            // name and builds either a line set or a mesh.
            List<GeometryInfo> gis = new List<GeometryInfo>();
            foreach (GeometryInfo gi in pListGeometryInfo)
            {
                // Root geometry always passes this filter; component geometry passes when no
                // filter list is set or its name is in it.
                if (String.IsNullOrEmpty(gi.m_sComponentName)
                    || m_oComponentsToDisplay.Count <= 0
                    || m_oComponentsToDisplay.Contains(gi.m_sComponentName))
                {
                    // Filter out things not to be shown.
                    if (IsLayerVisible(gi.m_sLayer)
                        && !gi.m_bHidden)
                    {
                        // Component geometry always goes through InsertTransformedComponents, even
                        // when it has no group transforms.
                        if (!String.IsNullOrEmpty(gi.m_sComponentName)) // Instanced Component - this instance must be transformed
                        {
                            InsertTransformedComponents(u3d, gi, true, pComponentInfo, pTransforms, ref gis); // front-side CCW, back side is CW => back side face will NOT be visible, 
                        }
                        else
                        {
                            // add a group (block) if there are any group (block) transformations, for instance a move tool using "Move Group" option, which tool creates a group but does not name it.
                            if (gi.m_oGroupTransforms.Count > 0)
                            {
                                ApplyGroupTransform(gi, ref gis);
                            }
                            else
                            {
                                gis.Add(gi);    // need to add even if no transform to prevent data loss                 
                            }
                        }
                    }
                }
            }    

            // Uses the unfiltered first element, so the matrix is computed even when everything
            // was filtered out; the insert methods then return on the empty list.
            BBMatrix44 mat = GetComponentInstanceTransform(pListGeometryInfo[0].m_sComponentName, pComponentInfo, pTransforms);

            if (pisEdges)
            {
                DoInsertPolyLine(u3d, gis, mat, pComponentInfo);
            }
            else
            {
                DoInsert3DObject(u3d, null, gis, mat, pComponentInfo);
            }       
        }
        
        /// <summary>
        /// Needs at least three invariant-culture numbers; extra values are ignored.
        /// </summary>
        private BBVector3 GetVector(string pStrVector)
        {
            string[] values = pStrVector.Split(',');
            BBVector3 ret = new BBVector3();
            ret.X = Convert.ToDouble(values[0], CultureInfo.InvariantCulture);
            ret.Y = Convert.ToDouble(values[1], CultureInfo.InvariantCulture);
            ret.Z = Convert.ToDouble(values[2], CultureInfo.InvariantCulture);

            return ret;
        }

        /// <summary>
        /// Builds a left-handed look-at view matrix from the first three camera parts, applies a
        /// yaw of π and inverts the result for the view node's parent. SetCamera must have supplied
        /// at least three '|' parts.
        /// </summary>
        private void UpdateCamera()
        {
            m_oCameraToWorld = BBMatrix44.Identity;
            string[] strCams = m_sCamera.Split('|');
            BBVector3 eyePosition = GetVector(strCams[0]);
            BBVector3 targetPosition = GetVector(strCams[1]);
            BBVector3 UpVector = GetVector(strCams[2]);

            BBMatrix44 matRot = BBMatrix44.RotationYawPitchRoll((float)Math.PI, 0, 0);

            m_oCameraToWorld = BBMatrix44.LookAtLH(eyePosition, targetPosition, UpVector);
            m_oCameraToWorld *= matRot;
            m_oCameraToWorld.Invert();
        }

        internal delegate bool GenerateU3DDelegate(string outputFileName, int postprocessing);
        internal event GenerateU3DDelegate GenerateU3DEvent;

        /// <summary>
        /// Creates the "Default" view node. Part 3 equal to "1" gives perspective with part 4 as
        /// the field of view; anything else gives attributes 3 and part 5 as the orthographic
        /// height. For example, "0,0,10|0,0,0|0,1,0|1|35" is a perspective camera with field of
        /// view 35.
        /// </summary>
        private void AddViewNode(U3DFile pU3DFile)
        {
            string[] strCams = m_sCamera.Split('|');

            // create the initial viewnode
            U3DBlockViewNode viewNode = new U3DBlockViewNode("Default", "camera_sketchup");

            if (strCams[3] == "1")
            {
                viewNode.Attributes = 0;
                viewNode.FieldOFView = (float)Convert.ToDouble(strCams[4], CultureInfo.InvariantCulture);
            }
            else
            {
                viewNode.Attributes = 3;
                viewNode.OrthographicHeight = (float)Convert.ToDouble(strCams[5], CultureInfo.InvariantCulture);
            }

            U3DParentNode parentNode = new U3DParentNode("");
            BBMatrix44 m_oCameraToWorldInverted = m_oCameraToWorld.Clone();
            parentNode.Matrix = m_oCameraToWorldInverted;
            viewNode.SetParentNode(parentNode);
            pU3DFile.ViewNodePalette.Add("Default", viewNode);
        }

        /// <summary>
        /// Application.DoEvents lets the form repaint between the long synchronous steps.
        /// </summary>
        private void UpdateProgressForm(string pText, double pStepTo)
        {
            ((FormProgress)m_oCallback).SetText(pText);
            m_oCallback.StepTo(pStepTo);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Order matters. The camera comes first, then the root "Geometry" group is registered, so
        /// root geometry never creates another group. Faces follow at 20%, edges at 40% (so edge
        /// nodes get later counter values), and the file is written at 45%.
        /// </summary>
        public bool DoGenerateU3DFile(string fileName, int postprocessing)
        {
            // called once
            // 1) for the base file, NOT foir each reference

            Logger.Debug("3DModel.DoGenerateU3DFile", "Filename = " + fileName);


            ProcessingLinkedFiles = false;

            UpdateCamera();

            // create a U3D File
            U3DFile u3d = new U3DFile(UtilitiesFactory.Worker.CreateFileSourceFactory());

            // Registering "Geometry" here also means the root recursion pushes it onto
            // m_sModelTreeParentGroupNodeNames, so the first component groups have a parent to
            // peek.
            U3DBlockGroupNode groupNode = AddModelTreeGroupNode(u3d, "Geometry");
            // The same group node object is added a second time under a second key.
            u3d.NodePalette.Add("Section Boxes", groupNode);

            AddViewNode(u3d);

            ((FormProgress)m_oCallback).Text = UtilitiesFactory.Worker.GetBrand().ProductNameShort;
            m_oCallback.Begin(0, 100);

            UpdateProgressForm(Resource.StrProcessingGeometry, 20);
            DoAddGeometries(u3d, false, m_oComponents);
            m_oFaces.Clear();

            // add edges
            UpdateProgressForm(Resource.StrProcessingEdges, 40);
            DoAddGeometries(u3d, true, m_oEdgeComponents);
            m_oEdges.Clear();

            // Cleared after writing, so a second call without new input writes a file with no
            // geometry.
            m_oComponents.Clear();
            m_oEdgeComponents.Clear();

            Logger.Debug("3DModel.DoGenerateU3DFile", "Write to U3D begin");
            // generate u3d file
            UpdateProgressForm(Resource.StrSaveU3DFile, 45);
            u3d.WriteToFile(fileName);
            Logger.Debug("3DModel.DoGenerateU3DFile", "Write to U3D end");

            return true;
        }

        // called from plugin
        public void SetComponentInfo(string pComponentName, bool pIsHidden)
        {
            // This can be called multiple times 
            // 1) by PdfDoc-ImportSketchupFileForCopy should only be called once per component def
            // 2) by csharp_add_component_instance - this is on purpose
            m_sComponentName = pComponentName.Replace("\0", "");
            // The name and hidden flag apply to every face and edge recorded until EndComponent
            // resets them; NUL characters from the caller are stripped first.
            m_bHiddenComponentDefinition = pIsHidden;
        }

        // Called by the plug-in for each set of matrix
        public void SetGroupInfo(string pStrTransformation, bool pIsHidden)
        {
            // Increments the nesting level and sets the hidden latch if this group is hidden. A
            // non-empty transform is pushed, and that decision is recorded for the matching
            // EndGroup.
            m_GroupLevel++;
            
            if (pIsHidden)
            {
                m_bHiddenGroup = pIsHidden;
            }
            
            m_sGroupTransform = pStrTransformation;
            m_oGroupPushedStack.Push(!String.IsNullOrEmpty(pStrTransformation));
            if (!String.IsNullOrEmpty(pStrTransformation))
            {
                // m_oGroupTransforms only ever grows, while the stack follows the current nesting.
                // An empty transform is not pushed, and EndGroup pops only what its own group
                // pushed.
                m_oGroupTransforms.Add(pStrTransformation);
                m_oGroupTransformStack.Push(pStrTransformation);
            }
        }

        // Called by the plugin for each _end function
        public void EndGroup()
        {
            // m_sGroupTransform is cleared on every EndGroup, even when an outer group is still
            // open, so later faces record index -1 until SetGroupInfo runs again.
            m_GroupLevel--;
            if (m_GroupLevel == 0)
            {
                m_bHiddenGroup = false;
            }
            m_sGroupTransform = string.Empty;

            // The Count checks make an extra EndGroup leave both stacks unchanged instead of
            // throwing.
            bool pushed = m_oGroupPushedStack.Count > 0 && m_oGroupPushedStack.Pop();
            if (pushed && m_oGroupTransformStack.Count > 0)
            {
                m_oGroupTransformStack.Pop();
            }
        }

        /// <summary>
        /// Empty names map to "Geometry", the root group created in DoGenerateU3DFile.
        /// </summary>
        private string Get3DModelTreeGroupName(string pComponentName)
        {

            string groupNodeName = pComponentName;
            if (String.IsNullOrEmpty(groupNodeName))  // this is the root so it must be Geometry.
            {
                groupNodeName = "Geometry";
            }

            return groupNodeName;
        }
        /// <summary>
        /// Records one placed instance. The group stack is copied now, so the instance keeps the
        /// transforms of the groups open at this call.
        /// </summary>
        public void AddComponentInstanceInfo(string pComponentDefinitionName, string pInstanceDefinitionName, string pStrTransformation, string pMaterial, string pLayer, bool pIsHidden)
        {
            // called by the plugin's csharp_add_component_instance
            string definitionName = pComponentDefinitionName.Replace("\0", "");
            string instanceName = pInstanceDefinitionName.Replace("\0", "");
            string material = pMaterial.Replace("\0", "");
            string layer = pLayer.Replace("\0", "");

            // Instance name and definition name are stored separately;
            // AddComponentInstancesWithParent matches children by instance name.
            ComponentInfo comp = new ComponentInfo(instanceName, definitionName, pStrTransformation, material, layer, pIsHidden, m_oGroupTransformStack);
            m_oComponentInstances.Add(comp);
        }

        /// <summary>
        /// Empty lists are dropped, which keeps the [0] lookups elsewhere safe; a copy is stored so
        /// the caller may clear its list.
        /// </summary>
        private void AppendComponents(List<GeometryInfo> pListGeometryInfo, ref List<List<GeometryInfo>> pComponents)
        {
            if (pListGeometryInfo.Count > 0)
            {
                GeometryInfo[] copiedArray = pListGeometryInfo.ToArray();
                List<GeometryInfo> copiedList = copiedArray.ToList();
                pComponents.Add(copiedList);
            }
        }

        private void DivideComponentByMaterial()
        {
            // optimize by split it by color, 
            List<GeometryInfo> newComponent = m_oFaces.OrderBy(o => o.GetNamedColor(null, m_bColorByLayer)).ToList();
            // The sort passes a null ComponentInfo, so grouping always follows the face's own
            // material, never its layer. For example, materials [B, A, B, A] sort to [A, A, B, B]
            // and become two lists. No faces produce no lists.
            List<GeometryInfo> lGeoInfo = new List<GeometryInfo>();
            for (int i = 0; i < newComponent.Count; i++)
            {
                if (i > 0 && newComponent[i].GetNamedColor(null, m_bColorByLayer) != newComponent[i - 1].GetNamedColor(null, m_bColorByLayer))
                {
                    GeometryInfo[] copiedArray = lGeoInfo.ToArray();
                    List<GeometryInfo> copiedList = copiedArray.ToList();
                    // A color change closes the current run; a copy is appended before the buffer
                    // is cleared.
                    AppendComponents(copiedList, ref m_oComponents);
                    lGeoInfo.Clear();
                }

                lGeoInfo.Add(newComponent[i]);
                if (i == newComponent.Count - 1)
                {
                    // The last run is flushed when the final face is reached.
                    AppendComponents(lGeoInfo, ref m_oComponents);
                }
            }
        }

        /// <summary>
        /// A later call with the same layer name replaces the earlier layer.
        /// </summary>
        public void AddLayer(string pLayerName, bool pVisible, string pMaterialName, string pColor, double pAlpha)
        {
            string layerName = pLayerName.Replace("\0", "");
            string materialName = pMaterialName.Replace("\0", "");
            BBColor4 alphaColor4 = GetColor(pColor, pAlpha);

            m_oLayers[layerName] = new Layer(pVisible, materialName, alphaColor4);
        }

        /// <summary>
        /// Parses "r,g,b" in 0 to 255 and divides by 255; for example, "255,128,0" with alpha 0.5
        /// gives 1, about 0.502, 0 and 0.5.
        /// </summary>
        private BBColor4 GetColor(string pColor, double pAlpha)
        {
            // An empty string skips parsing and builds the color from pAlpha followed by three 1s
            // in the four-argument constructor.
            if (String.IsNullOrEmpty(pColor))
            {
                return new BBColor4((float)pAlpha, 1, 1, 1);
            }
            BBColor4 color4;
            color4 = new BBColor4();
            string[] strcolors = pColor.Split(',');

            color4.Red = (float)(Convert.ToDouble(strcolors[0], CultureInfo.InvariantCulture) / 255);
            color4.Green = (float)(Convert.ToDouble(strcolors[1], CultureInfo.InvariantCulture) / 255);
            color4.Blue = (float)(Convert.ToDouble(strcolors[2], CultureInfo.InvariantCulture) / 255);
            color4.Alpha = (float)pAlpha;

            return color4;
        }

        /// <summary>
        /// Stores a material under its NUL-stripped name, replacing any earlier one. The texture
        /// path stays relative to the temp folder.
        /// </summary>
        public void SetMaterial(string pName, string pColor, string pTexturePath, double pAlpha)
        {
            string name = pName.Replace("\0", "");
            string texturePath = pTexturePath.Replace("\0", "");

            // When the ".bmp" file is not in the temp folder but a ".png" of the same name is, the
            // material points to the PNG instead.
            if (texturePath.Contains(".bmp"))
            {
                string texturePathPNG = Path.Combine(GetTempFolder(), texturePath);
                if (!File.Exists(texturePathPNG))
                {
                    texturePathPNG = texturePathPNG.Replace(".bmp", ".png");
                    if (File.Exists(texturePathPNG))
                    {
                        texturePath = texturePath.Replace(".bmp", ".png");
                    }
                }
            }
            BBColor4 color4 = GetColor(pColor, pAlpha);
            Material material = new Material(name, texturePath, color4);
            m_oMaterials[name] = material;
        }

        /// <summary>
        /// Closes the current definition: faces are split by material into m_oComponents, edges go
        /// as one list into m_oEdgeComponents, and the name and hidden flag reset for the next
        /// definition.
        /// </summary>
        public void EndComponent()
        {
            m_sComponentName = String.Empty; // to be set when component instance is added
            m_bHiddenComponentDefinition = false; // to be set when component instance is added

            DivideComponentByMaterial();
            m_oFaces.Clear();

            AppendComponents(m_oEdges, ref m_oEdgeComponents);
            m_oEdges.Clear();
        }

        /// <summary>
        /// Two triangles spanning an image's bounding box, on the plane of whichever extent is
        /// flat; Z is checked first, then X, then Y. The flat axis is shifted down by the unit
        /// offset. With no flat extent, the list is empty.
        /// </summary>
        private List<BBVector3> GetImageFace(int pUnits, double pMinX, double pMinY, double pMinZ, double pMaxX, double pMaxY, double pMaxZ)
        {
            double offset = 0.11; // this is in meters
            if (m_oImageOffsets.ContainsKey(pUnits))
            {
                offset = m_oImageOffsets[pUnits];
            }
            double offsetX = pMinX == pMaxX ? offset : 0;
            double offsetY = pMinY == pMaxY ? offset : 0;
            double offsetZ = pMinZ == pMaxZ ? offset : 0;

            List<BBVector3> face = new List<BBVector3>();

            // For example, with unit 0 and min (0,0,5), max (2,1,5), every z becomes 4.89, and the
            // triangles are (0,0)(2,0)(0,1) and (2,0)(2,1)(0,1).
            if (pMinZ == pMaxZ) //XY plane
            {
                face.Add(new BBVector3(pMinX - offsetX, pMinY - offsetY, pMinZ - offsetZ));
                face.Add(new BBVector3(pMaxX - offsetX, pMinY - offsetY, pMinZ - offsetZ));
                face.Add(new BBVector3(pMinX - offsetX, pMaxY - offsetY, pMinZ - offsetZ));

                face.Add(new BBVector3(pMaxX - offsetX, pMinY - offsetY, pMinZ - offsetZ));
                face.Add(new BBVector3(pMaxX - offsetX, pMaxY - offsetY, pMinZ - offsetZ));
                face.Add(new BBVector3(pMinX - offsetX, pMaxY - offsetY, pMinZ - offsetZ));
            }
            else if (pMinX == pMaxX) //YZ plane
            {
                face.Add(new BBVector3(pMinX - offsetX, pMinY - offsetY, pMinZ - offsetZ));
                face.Add(new BBVector3(pMinX - offsetX, pMaxY - offsetY, pMinZ - offsetZ));
                face.Add(new BBVector3(pMinX - offsetX, pMinY - offsetY, pMaxZ - offsetZ));

                face.Add(new BBVector3(pMinX - offsetX, pMaxY - offsetY, pMinZ - offsetZ));
                face.Add(new BBVector3(pMinX - offsetX, pMaxY - offsetY, pMaxZ - offsetZ));
                face.Add(new BBVector3(pMinX - offsetX, pMinY - offsetY, pMaxZ - offsetZ));
            }
            else if (pMinY == pMaxY) // --------- XZ
            {
                face.Add(new BBVector3(pMinX - offsetX, pMinY - offsetY, pMinZ - offsetZ));
                face.Add(new BBVector3(pMaxX - offsetX, pMinY - offsetY, pMinZ - offsetZ));
                face.Add(new BBVector3(pMinX - offsetX, pMinY - offsetY, pMaxZ - offsetZ));

                face.Add(new BBVector3(pMaxX - offsetX, pMinY - offsetY, pMinZ - offsetZ));
                face.Add(new BBVector3(pMaxX - offsetX, pMinY - offsetY, pMaxZ - offsetZ));
                face.Add(new BBVector3(pMinX - offsetX, pMinY - offsetY, pMaxZ - offsetZ));
            }

            return face;
        }

        /// <summary>
        /// Adds an image as a textured face of the current definition. The image file is expected
        /// in the temp folder under its bare file name.
        /// </summary>
        public void AddImage(string pImagePath, int pUnits, double pMinX, double pMinY, double pMinZ, double pMaxX, double pMaxY, double pMaxZ)
        {
            string imagePath = pImagePath.Replace("\0", "");

            string fileName = Path.GetFileName(imagePath);
            // Only the file name is kept, so any directory in the caller's path is replaced by the
            // temp folder.
            imagePath = Path.Combine(GetTempFolder(), fileName);

            List<BBVector3> face = GetImageFace(pUnits, pMinX, pMinY, pMinZ, pMaxX, pMaxY, pMaxZ);

            List<BBVector2> uvPalette = new List<BBVector2>();
            uvPalette.Add(new BBVector2(0.0, 0.0));
            uvPalette.Add(new BBVector2(1.0, 0.0));
            uvPalette.Add(new BBVector2(0.0, 1.0));    // CCW order starting at lower-right corner

            uvPalette.Add(new BBVector2(1.0, 0.0));
            uvPalette.Add(new BBVector2(1.0, 1.0));
            uvPalette.Add(new BBVector2(0.0, 1.0));

            string materialName = "Image:" + fileName;

            SetMaterial(materialName, string.Empty, imagePath, 1.0);

            // add all faces;
            Stack<string> groupTransformStack = new Stack<string>();
            // A fresh empty stack gives image faces no group transforms, even inside a group;
            // layer "Layer0", ID 0 and index -1 are fixed.
            GeometryInfo pGeoInfo = new GeometryInfo(face, uvPalette, materialName, m_sComponentName, @"Layer0", -1, 0, false, groupTransformStack);

            m_oFaces.Add(pGeoInfo);
        }

        /// <summary>
        /// Every face yields two GeometryInfo entries: the front in recorded order and the back
        /// reversed. The back is added even without a back material, with an empty material name.
        /// Hidden combines the face, group and definition flags.
        /// </summary>
        public void EndFace(string pFrontMaterialName, string pBackMaterialName, string pLayerName, int pID, bool pIsHidden)
        {
            string layerName = pLayerName.Replace("\0", "");
            bool hidden = pIsHidden || m_bHiddenGroup || m_bHiddenComponentDefinition;
            AddFace(pFrontMaterialName, false, layerName, pID, hidden);

            if (!string.IsNullOrEmpty(pBackMaterialName))
            {
                AddFace(pBackMaterialName, true, layerName, pID, hidden);
            }
            else
            {
                // Back faces without a material still get a mesh entry, grouped under the empty
                // material name.
                AddFace(string.Empty, true, layerName, pID, hidden); 
            }

            m_oFace.Clear();
            m_oTextureCoordinate.Clear();
            m_oBackTextureCoordinate.Clear();
        }

        /// <summary>
        /// Copies the pending vertices and UVs into a new GeometryInfo for the current definition,
        /// and records the latest group transform index when a group transform is active.
        /// </summary>
        private void AddFace(string pMaterialName, bool pReverseWind, string pLayerName, int pID, bool pIsHidden)
        {
            string layerName = pLayerName.Replace("\0", "");
            List<BBVector3> verts = new List<BBVector3>();
            List<BBVector2> uvs = new List<BBVector2>();
            // Reversing vertices flips the winding, so the back face points the other way; the
            // back UVs are reversed to stay paired with their vertices.
            if (pReverseWind)
            {
                for (int i = m_oFace.Count - 1; i >= 0; i--)
                {
                    verts.Add(m_oFace[i]);   // switch normal direction for back face
                }

                for (int i = m_oBackTextureCoordinate.Count - 1; i >= 0; i--)
                {
                    uvs.Add(m_oBackTextureCoordinate[i]);   // switch uv order for back face
                }
            }
            else
            {
                foreach (BBVector3 pos in m_oFace)
                {
                    verts.Add(pos);
                }

                foreach (BBVector2 pos2 in m_oTextureCoordinate)
                {
                    uvs.Add(pos2);
                }
            }

            // -1 marks geometry recorded while no group transform was active.
            int gtIndex = -1;
            if (!String.IsNullOrEmpty(m_sGroupTransform))
            {
                gtIndex = m_oGroupTransforms.Count - 1;
            }

            GeometryInfo pGeoInfo = new GeometryInfo(verts, uvs, pMaterialName, m_sComponentName, layerName, gtIndex, pID, pIsHidden, m_oGroupTransformStack);

            m_oFaces.Add(pGeoInfo);
        }

        /// <summary>
        /// Appends to the current face's buffer; EndFace turns the buffer into front and back
        /// faces.
        /// </summary>
        public void AddVertex(double Number1, double Number2, double Number3)
        {
            BBVector3 v = new BBVector3(Number1, Number2, Number3);
            m_oFace.Add(v);
        }

        /// <summary>
        /// Front and back coordinates go to separate buffers, because AddFace reverses only the
        /// back ones.
        /// </summary>
        public void AddTextureCoordinates(double u, double v, bool pIsBackTexture)
        {
            BBVector2 vv = new BBVector2(u, v);

            if (pIsBackTexture)
            {
                m_oBackTextureCoordinate.Add(vv);
            }
            else
            {
                m_oTextureCoordinate.Add(vv);
            }
        }

        /// <summary>
        /// Runs EndComponent only when faces are pending, then starts PDF generation only if any
        /// mesh groups exist. Afterwards every collected list, map and stack is cleared for the
        /// next model.
        /// </summary>
        public void GeneratePDF()
        {
            Logger.Debug("3DModel.GeneratePDF", "Begin");

            if (m_oFaces.Count > 0)
            {
                EndComponent();
            }

            if (m_oComponents.Count > 0)
            {
                // The file name comes from SetOptions.
                ThreeD2PDFCommand.GeneratePDFFile(m_sFilename);
            }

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
            m_oMatterialDescription.Clear();
        }

        /// <summary>
        /// Returns "&lt;polylines&gt;|&lt;xml&gt;", defaulting to "1|0"; non-empty string registry
        /// values replace either part.
        /// </summary>
        public string GetFlags()
        {
            // returns asPolyLines + "|" + workingOnU4D
            // first value: If anything is retruned it means always, otherwise it is never, just remove PolyLines from name
            // second value. If anything is returned it means yes, otherwise it means no - remove @1 from the name

            string asPolyLines = "1"; // take ExportAsPolyLines from PreProcessor data
            string workingOnU4D = "0"; // take DoStreaming from PreProcessor data

            // OpenSubKey returns null when the key is missing, leaving both defaults.
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(REG_KEY_PLUGINS_SKETCHUP);

            if (regKey != null)
            {
                string strReg = regKey.GetValue("3DExportPolyLines") as string;
                if (!String.IsNullOrEmpty(strReg))
                {
                    asPolyLines = strReg;
                }

                strReg = regKey.GetValue("WriteXML") as string;
                if (!String.IsNullOrEmpty(strReg))
                {
                    workingOnU4D = strReg;
                }

                regKey.Close();
            }

            return asPolyLines + "|" + workingOnU4D;
        }

        /// <summary>
        /// Stores the output name and color-by-layer choice, registers this model with
        /// _3DConversion and ThreeD2PDFCommand, and seeds the registry defaults.
        /// </summary>
        public void SetOptions(string pFilename, bool pColorByLayer)
        {
            Logger.Debug("3DModel.SetOptions", "Filename = " + pFilename);
            m_sFilename = pFilename;

            m_bColorByLayer = pColorByLayer;

            _3DConversion.Set3DModel(this);
            ThreeD2PDFCommand.Set3DModel(this);

            UpdateRegistryKeys();
        }

        //Registry key, name and value. If the key does not exist the vaule is attached.
        private void UpdateRegistryKey(RegistryKey pRegKey, string pName, string pValue)
        {
            // A missing value, an empty string or a non-string value (for example a DWORD, which
            // "as string" turns into null) counts as unset and is overwritten.
            string tmp = pRegKey.GetValue(pName) as string;
            if (String.IsNullOrEmpty(tmp))
            {
            pRegKey.SetValue(pName, pValue);
            }
        }

        // * called whenever save is called
        //         HKEY_CURRENT_USER\Software\Mirilix Software\<BrandYear>\Plugins\Sketchup
        // JSON    		"3DExportPolyLines" - 1 - don't know - seems to always be 1
        // JSON            "WriteXML" - 0     // don't know. - need to check if this is being used.
        // Attached to PDF	    "3DBackground" - -1
        //                      "3DLighting" - 11
        // Attached to PDF      OpenInViewer: -1

        private void UpdateRegistryKeys()
        {
            // CreateSubKey opens the key or creates it.
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(REG_KEY_PLUGINS_SKETCHUP);
            if (regKey == null)
            {
                return;
            }
            
            // 3DBackground
            //            A positive integer corresponds to the line number in the color table:
            //            (-1 = use document color;
            //              0 = Automatic;
            //              1 = White;
            //              2 = Blue 10%;
            //              3 = Blue 25%;
            //              4 = Blue 50%;
            //              5 = Blue 75%;
            //              6 = Blue;
            //              7 = Grey;
            //              8 = Red;
            //              9 = Green;
            //              10 = Pink;
            //              11 = Yellow;
            //              12 = Black)

            // if 3DBackground exists, we don't want to mess with any values, as they have been attached to the PDF.
            string tmp = regKey.GetValue(_3DBACKGROUND) as string;
            // When the background value already exists, the method returns without touching the
            // lighting value or the brewery key, so defaults are written only on the first run.
            if (String.IsNullOrEmpty(tmp))
            {
                regKey.SetValue(_3DBACKGROUND, _3DBACKGROUND_DEFAULT);
            }
            else
            {
                // These values are already set, and have been attached to the PDF.
                regKey.Close();
                return;
            }

            // 3DLighting
            //        0 – Artwork - not currently supported so it will result in a default of 11
            //        1 - White Light
            //        2 - Day Light
            //        3 - Low Light
            //        4 - Blue Light
            //        5 - Red Light
            //        6 - Cube Light
            //        7 - CAD Optimized
            //        8 - Headlamp
            //        9 - Original Medium
            //        10 - Original High
            //        11 - High Yellow Light

            UpdateRegistryKey(regKey, _3DLIGHTING, _3DLIGHTING_DEFAULT);

            regKey.Close();

            // Open should be set separately for both 3D and Brewery.

            // OpenInViewer - only used by Brewery
            regKey = Registry.CurrentUser.CreateSubKey(BREWERY_REG_KEY_SKETCHUP);
            if (regKey == null)
            {
                return;
            }
       
            UpdateRegistryKey(regKey, BREW_OPENINVIEWER, "1");
            regKey.Close();
        }

        /// <summary>
        /// Records one edge as a two-point GeometryInfo with no material and ID -1, under the
        /// current definition, layer, hidden state and group transform index.
        /// </summary>
        public void DoAddEdge(double startX, double startY, double startZ, double endX, double endY, double endZ, string pLayerName, bool pIsHidden)
        {
            string layerName = pLayerName.Replace("\0", "");
            bool hidden = pIsHidden || m_bHiddenGroup || m_bHiddenComponentDefinition;

            BBVector3 v1 = new BBVector3(startX, startY, startZ);
            BBVector3 v2 = new BBVector3(endX, endY, endZ);

            List<BBVector3> verts = new List<BBVector3>();
            verts.Add(v1);
            verts.Add(v2);

            int gtIndex = -1;
            if (!String.IsNullOrEmpty(m_sGroupTransform))
            {
                gtIndex = m_oGroupTransforms.Count - 1;
            }

            // A null UV list is fine; the constructor turns it into an empty list.
            GeometryInfo pEdge = new GeometryInfo(verts, null, String.Empty, m_sComponentName, layerName, gtIndex, -1, hidden, m_oGroupTransformStack);
            m_oEdges.Add(pEdge);
        }

        /// <summary>
        /// Falls back to "No Version" if reading the assembly version fails.
        /// </summary>
        public string Version()
        {
            string retVal = "No Version";
            try
            {
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                retVal = asm.GetName().Version.ToString();
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Returns the label of the first of three plugin modules found loaded in this process,
        /// checked in the order shown, or the plain fallback.
        /// </summary>
        private string SketchupVersion()
        {
            string retVal = "Sketchup";
            
            try
            {
                //Sketchup 2017 - Mirilix.skp2pdf364.dll 
                //Sketchup 2018 - Mirilix.skp2pdf464.dll 
                //Sketchup 2019 - Mirilix.skp2pdf564.dll 
                const string MODULE893 = "Mirilix.skp2pdf564.dll";
                const string MODULE85 = "Mirilix.skp2pdf464.dll";
                const string MODULE850 = "Mirilix.skp2pdf364.dll";
                
                // GetModuleHandle returns non-zero only for a module already loaded in this
                // process; it never loads one.
                IntPtr hndMod = GetModuleHandle(MODULE893);
                if (hndMod != IntPtr.Zero)
                {
                    return "Sketchup2019";
                }
                hndMod = GetModuleHandle(MODULE85);
                if (hndMod != IntPtr.Zero)
                {
                    return "Sketchup2018";
                }
                hndMod = GetModuleHandle(MODULE850);
                if (hndMod != IntPtr.Zero)
                {
                    return "Sketchup2017";
                }
            }
            catch
            {
                Logger.Debug("3DModel.SketchupVersion", "Can't get SketchUp version");
            }
            return retVal;
        }

        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        /// <summary>
        /// Uses the vendor subfolder of local application data when it exists, otherwise local
        /// application data itself, then appends "Skp2Pdf". It creates that folder on every call
        /// where it is missing.
        /// </summary>
        public string GetTempFolder()
        {
            string sPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\";
            string sPath2 = sPath + TEMP_FOLDER;
            if (Directory.Exists(sPath2))
                sPath = sPath2;
            sPath += "\\Skp2Pdf";
            if (!Directory.Exists(sPath))
                Directory.CreateDirectory(sPath);

            return sPath;
        }

        /// <summary>
        /// Shows the 3D settings dialog with the loaded settings. Only on OK are the
        /// copy-to-clipboard choice and settings saved; the using declaration disposes the dialog
        /// at method end.
        /// </summary>
        public void Set3DSettings()
        {
            using Dialog3DSettings dlg = new Dialog3DSettings();
            ThreeDSettings settings = new ThreeDSettings();
            settings.Load();

            dlg.Init(settings);
            dlg.CopyToClipboard = _3DConversion.m_bCopyToClipboard;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                _3DConversion.SetCopyToClipboard(dlg.CopyToClipboard);
                dlg.SaveSettings();
            }
        }
    }

}
