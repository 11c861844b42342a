/*
 * Gathers triangle geometry from the active Inventor part or assembly and passes it to a 3D model
 * object that writes a PDF or U3D file or copies the result to the clipboard. Button registers an
 * Inventor command, and each conversion builds a fresh model, collects visible surface bodies
 * (walking assembly occurrences down to their leaves), facets textured bodies whole with texture
 * maps and untextured faces one at a time, then adds the active view's camera and generates
 * output. The static Inventor application must be set before any Button is constructed. The other
 * classes are field holders for geometry, components, materials, layers and parent nodes.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Mirilix;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using SelviDex;
using Mirilix.Utilities;
using Mirilix.Utilities.Brand;
using Inventor;
using Microsoft.Win32;
using stdole;
using Microsoft.VisualBasic.Compatibility.VB6;
using Application = Inventor.Application;
using Point = Inventor.Point;

#endregion

namespace TorraBex
{
    /// <summary>
    /// Holds one piece of mesh data plus its naming and styling context; the two constructors fill
    /// different subsets of the fields, so callers must know which constructor produced an
    /// instance.
    /// </summary>
    public class GeometryInfo
    {
        /// <summary>
        /// The 4x4 identity matrix written as 16 comma-separated values; group transforms equal to
        /// this exact text are dropped as no-ops.
        /// </summary>
        private const String IDENTITY = "1,0,0,0,0,1,0,0,0,0,1,0,0,0,0,1";

        public BBColor4 m_oColor;
        public String m_sComponentName;
        public String m_sTextureFileName;
        public double[] m_oVertexCoords;
        public int[] m_oVertexIndices;
        public List<BBVector3> m_oVertices;
        /// <summary>
        /// Filled only with the non-identity entries of the group transform stack given to the
        /// first constructor; the second constructor leaves it empty.
        /// </summary>
        public List<String> m_oGroupTransforms = new List<String>();
        /// <summary>
        /// Stays -1 for instances built by the second constructor, which never assigns it.
        /// </summary>
        public int m_nGroupTransformIndex = -1;
        public List<BBVector2> m_oTextureCoords;
        public double m_dTextureScalar;
        public String m_sMaterial;
        public String m_sLayer;
        public int m_id;
        public bool m_bHidden;

        /// <summary>
        /// Builds the instance from ready-made vertex and texture lists. The layer must be non-null
        /// because its embedded null characters are stripped before anything else runs.
        /// </summary>
        public GeometryInfo(List<BBVector3> pVertices,
                            List<BBVector2> pTextureCoords,
                            String pMaterial,
                            String pComponentName,
                            String pLayer,
                            int pGroupTransformIndex,
                            int pID,
                            bool pIsHidden,
                            Stack<String> pGroupTransformStack)
        {
            // Embedded null characters are removed so layer names compare and display as plain
            // text, e.g. "Walls\0" becomes "Walls".
            var cleanLayer = pLayer.Replace("\0", "");
            m_oVertices = pVertices;
            // A null texture list is replaced by an empty one, so later code can always enumerate
            // the list.
            m_oTextureCoords = new List<BBVector2>();
            if (pTextureCoords != null)
            {
                m_oTextureCoords = pTextureCoords;
            }
            m_oGroupTransforms = new List<String>();
            // Stack ToArray returns the items in pop order, so the kept transforms run from the
            // top of the stack to the bottom.
            var array = pGroupTransformStack.ToArray();
            foreach (var t in array)
            {
                // The comparison is on exact text: an identity written as "1.0,0,..." is not equal
                // to the constant and is therefore kept.
                if (t != IDENTITY)
                {
                    m_oGroupTransforms.Add(t);
                }
            }
            m_sMaterial = pMaterial;
            m_sComponentName = pComponentName;
            m_sLayer = cleanLayer;
            m_nGroupTransformIndex = pGroupTransformIndex;
            m_id = pID;
            m_bHidden = pIsHidden;
        }

        /// <summary>
        /// Builds the instance from flat facet arrays. Vertex coordinates are read in groups of
        /// three and texture coordinates in pairs, and texture coordinates must be a non-null
        /// array. Layer, group transform index and hidden flag keep their defaults.
        /// </summary>
        public GeometryInfo(BBColor4 pColor,
                            String pComponentName,
                            String pTextureFileName,
                            double[] pVertexCoords,
                            int[] pVertexIndices,
                            double[] pTextureCoords,
                            double pTextureScalar)
        {
            m_oGroupTransforms = new List<String>();
            // Material starts empty rather than null, so GetNamedColor falls straight through to
            // the component's material.
            m_sMaterial = string.Empty; 
            m_oColor = pColor;
            m_sComponentName = pComponentName;
            m_sTextureFileName = pTextureFileName;
            m_oVertexCoords = pVertexCoords;
            m_dTextureScalar = pTextureScalar;
            m_oVertices = new List<BBVector3>();
            // Each xyz triple becomes one vertex; e.g. 9 values give 3 vertices. A length that is
            // not a multiple of three reads past the end on the last partial group and throws.
            for (int i = 0; i < pVertexCoords.Length; i += 3)
            {
                var vertex = new BBVector3(pVertexCoords[i + 0], pVertexCoords[i + 1], pVertexCoords[i + 2]);
                m_oVertices.Add(vertex);
            }
            m_oVertexIndices = pVertexIndices;
            m_oTextureCoords = new List<BBVector2>();
            // Each (u, v) pair becomes one coordinate; an odd length throws on the final element.
            for (int i = 0; i < pTextureCoords.Length; i += 2)
            {
                var textureCoord = new BBVector2(pTextureCoords[i + 0], pTextureCoords[i + 1]);
                m_oTextureCoords.Add(textureCoord);
            }
        }

        /// <summary>
        /// Builds a grouping key from the component name plus either the color's string form or,
        /// for textured geometry, only the texture file name. For example, "Part1" with texture
        /// "C:\tex\wood.png" gives "Part1wood.png", so textures with the same file name in
        /// different folders share a key.
        /// </summary>
        public String SortOrderStr()
        {
            String retVal = String.Empty;
            if (String.IsNullOrEmpty(m_sTextureFileName))
            {
                retVal = String.Format("{0}{1}", m_sComponentName, m_oColor);
            }
            else
            {
                String textureFileName = System.IO.Path.GetFileName(m_sTextureFileName);
                retVal = String.Format("{0}{1}", m_sComponentName, textureFileName);
            }
            return retVal;
        }

        /// <summary>
        /// Resolves a name for coloring by fallback: own material, then the component's material,
        /// and only when coloring by layer, own layer, then the component's layer. The result can
        /// still be null or empty when every source is empty.
        /// </summary>
        public String GetNamedColor(ComponentInfo pComponentInfo, bool pColorByLayer)
        {
            var colorName = m_sMaterial;

            if(String.IsNullOrEmpty(colorName) && pComponentInfo != null)
            {
                colorName = pComponentInfo.m_sMaterial;
            }

            if (pColorByLayer)
            {
                if (String.IsNullOrEmpty(colorName))
                {
                    colorName = m_sLayer;
                }

                if (String.IsNullOrEmpty(colorName) && pComponentInfo != null)
                {
                    colorName = pComponentInfo.m_sLayer;
                }
            }

            return colorName;
        }
    }

    /// <summary>
    /// Describes one component instance; its transform list starts with the instance's own
    /// transform, followed by the non-identity group transforms.
    /// </summary>
    public class ComponentInfo
    {
        private const String IDENTITY = "1,0,0,0,0,1,0,0,0,0,1,0,0,0,0,1";

        public String m_sComponentName;
        public String m_sParent;
        public String m_sMaterial;
        public String m_sLayer;
        public bool m_bHidden;
        public List<String> m_oTransformStrs = new List<String>();

        public ComponentInfo(String pComponentName,
                             String pParent,
                             String pStrTransformation,
                             String pMaterial,
                             String pLayer,
                             bool pIsHidden,
                             Stack<String> pGroupTransformStack)
        {
            m_sComponentName = pComponentName;
            m_sParent = pParent;
            m_sMaterial = pMaterial;
            m_sLayer = pLayer;
            m_bHidden = pIsHidden;
            m_oTransformStrs = new List<String>();
            // The own transformation is added unconditionally at index 0, even when it is the
            // identity string.
            m_oTransformStrs.Add(pStrTransformation);
            var groupTransformations = new List<String>();
            var array = pGroupTransformStack.ToArray();
            // Stack ToArray yields top-to-bottom order, so the group transforms follow the own
            // transform from the innermost group outward as pushed.
            foreach (var t in array)
            {
                if (t != IDENTITY)
                {
                    m_oTransformStrs.Add(t);
                }
            }
        }
    }

    /// <summary>
    /// Wraps a parent name so it can be passed as a match predicate over ComponentInfo items.
    /// </summary>
    public class FindComponentInstancesWithParent
    {
        private String m_sParent;

        public FindComponentInstancesWithParent(String pParent)
        {
            m_sParent = pParent;
        }

        /// <summary>
        /// Matches only on exact, case-sensitive parent equality and a non-empty component name; a
        /// null parent matches only components whose parent is also null.
        /// </summary>
        public bool HasParent(ComponentInfo pComponentInfo)
        {
            return (pComponentInfo.m_sParent == m_sParent &&
                    String.IsNullOrEmpty(pComponentInfo.m_sComponentName) == false);
        }
    }

    public class Material
    {
        public String m_sName;
        public String m_sTexturePath;
        public BBColor4 m_oColor;

        public Material(String pName,
                        String pTexturePath,
                        BBColor4 pColor)
        {
            m_sName = pName;
            m_sTexturePath = pTexturePath;
            m_oColor = pColor;
        }
    }

    public class Layer
    {
        public bool m_bVisible;
        public String m_sMaterialName;
        public BBColor4 m_oColor;

        public Layer(bool pVisible,
                     String pMaterialName,
                     BBColor4 pColor)
        {
            m_bVisible = pVisible;
            m_sMaterialName = pMaterialName;
            m_oColor = pColor;
        }
    }

    /// <summary>
    /// Pairs a U3D parent node with a counter that starts at zero.
    /// </summary>
    public class ParentNode
    {
        public U3DParentNode m_U3DParentNode;
        public int m_count;

        public ParentNode(U3DParentNode pParentNode)
        {
            m_count = 0;
            m_U3DParentNode = pParentNode;
        }
    }

    internal partial class Button
    {
        /// <summary>
        /// Per-user registry path read by ShouldShowSaveAs.
        /// </summary>
        private const string REG_KEY_PBPDF_INVENTOR = "Software\\Mirilix Software\\Pushbutton PDF\\Inventor";

        /// <summary>
        /// Replaced with a new model at the start of every conversion; UpdateFilename and the face
        /// helpers write into whichever model is current.
        /// </summary>
        private _3DModel m_o3DModel;

        /// <summary>
        /// Static and shared by every Button; it must be assigned before the constructor runs,
        /// because the constructor uses it to create the button definition.
        /// </summary>
        private static Application m_inventorApplication;
        private ButtonDefinition m_buttonDefinition;
        private ButtonDefinitionSink_OnExecuteEventHandler ButtonDefinition_OnExecuteEventDelegate;

        /// <summary>
        /// Static so the pushbutton plugin is set up once per process, no matter how many Buttons
        /// are created.
        /// </summary>
        private static PushbuttonPub m_oPushbuttonPub = null;

        public static Application InventorApplication
        {
            get { return m_inventorApplication; }
            set { m_inventorApplication = value; }
        }

        public ButtonDefinition ButtonDefinition
        {
            get { return m_buttonDefinition; }
        }

        /// <summary>
        /// Registers an Inventor button definition from the given text and images and enables it.
        /// Any failure is shown in a message box and swallowed, which leaves ButtonDefinition null.
        /// </summary>
        public Button(string displayName, string internalName, CommandTypesEnum commandType,
                      string clientId, string description, string tooltip, Image standardImage,
                      Image largeImage, ButtonDisplayEnum buttonDisplayType)
        {
            try
            {
                //**Inventor**//If we don't already have a factory initialized - which is the case when using Modeless R16.2 or later, just initialize the Win factory.  
                if (DradeZa.Dependencies.Factory.Worker == null)
                    DradeZa.Dependencies.Factory.Create(new Mirilix.Windows.PDF.Dependencies.WinFactoryBase());

                //**Inventor**//If the pushbutton plugin is loaded and running, don't do this again as it generates a warning
                if (m_oPushbuttonPub == null)
                {
                    //**Inventor**// Setup pushbutton plugin.  DO THIS FIRST THING before doing anything else with pushbuttons
                    m_oPushbuttonPub = new PushbuttonPub();
                    m_oPushbuttonPub.SetNativeApp("Inventor2014", BrandManager.SubProductInventor, m_inventorApplication);
                }

                // The images are converted to COM IPictureDisp objects because the Inventor
                // command API takes pictures in that form.
                IPictureDisp standardPictureDisp = (IPictureDisp)Support.ImageToIPicture(standardImage);
                IPictureDisp largePictureDisp = (IPictureDisp)Support.ImageToIPicture(largeImage);

                m_buttonDefinition = m_inventorApplication.CommandManager.ControlDefinitions.AddButtonDefinition(displayName,
                                                                                                              internalName,
                                                                                                              commandType,
                                                                                                              clientId,
                                                                                                              description,
                                                                                                              tooltip,
                                                                                                              standardPictureDisp,
                                                                                                              largePictureDisp,
                                                                                                              buttonDisplayType);
                m_buttonDefinition.Enabled = true;
                // Runs last, so a handler is attached only once the definition has been created
                // without an exception.
                AddClickHandler(internalName);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString());
            }
        }

        /// <summary>
        /// Each command handler only selects an output kind; all of them share the same conversion
        /// path.
        /// </summary>
        protected virtual void ButtonDefinition_OnExecute(NameValueMap context)
        {
            Convert(_3DConversion.ConversionType.CreatePDF);
        }

        protected virtual void ButtonDefinition_CreateU3D(NameValueMap context)
        {
            Convert(_3DConversion.ConversionType.CreateU3D);
        }

        protected virtual void ButtonDefinition_Copy3DToClipboard(NameValueMap context)
        {
            Convert(_3DConversion.ConversionType.CopyToClipboard);
        }

        /// <summary>
        /// Creates a fresh model, gathers surface bodies from an assembly or a part, and exports
        /// them. Other document types leave the list empty, so SurfaceBodiesToPDF returns without
        /// prompting. Any exception is logged and its message shown.
        /// </summary>
        private void Convert(_3DConversion.ConversionType pConversionType)
        {
            try
            {
                m_o3DModel = new _3DModel();
                var surfaceBodies = new List<SurfaceBodyInfo>();
                if (InventorApplication.ActiveDocumentType ==
                    DocumentTypeEnum.kAssemblyDocumentObject)
                {
                    var assemblyDocument = (AssemblyDocument)InventorApplication.ActiveDocument;
                    var componentOccurrences = assemblyDocument.ComponentDefinition.Occurrences;
                    GetAssemblySurfaceBodies(componentOccurrences, surfaceBodies);
                }
                else if (InventorApplication.ActiveDocumentType ==
                         DocumentTypeEnum.kPartDocumentObject)
                {
                    var partDocument = (PartDocument)InventorApplication.ActiveDocument;
                    // Reading the material name has no effect on the export but can throw for a
                    // part without a material, which ends the conversion with an error message.
                    var name = partDocument.ComponentDefinition.Material.Name;

                    foreach (SurfaceBody surfaceBody in partDocument.ComponentDefinition.SurfaceBodies)
                    {
                        // Part bodies carry no transform and are named after the feature that
                        // created them.
                        var surfaceBodyInfo = new SurfaceBodyInfo(null, surfaceBody.CreatedByFeature.Name, surfaceBody);
                        surfaceBodies.Add(surfaceBodyInfo);
                    }
                    
                }
                SurfaceBodiesToPDF(surfaceBodies, pConversionType);
            }
            catch (Exception exception)
            {
                // Logging comes first so the error is recorded even while the message box blocks.
                PushbuttonPub.log.Err("Button.Convert", null, exception);
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Recursively walks occurrences. A suppressed or hidden occurrence skips its whole
        /// subtree, and only leaf occurrences (those with no sub-occurrences) contribute bodies.
        /// </summary>
        private void GetAssemblySurfaceBodies(IEnumerable pComponentOccurrences,
                                              List<SurfaceBodyInfo> pSurfaceBodies)
        {
            foreach (ComponentOccurrence componentOccurrence in pComponentOccurrences)
            {
                if (componentOccurrence.Suppressed == false && componentOccurrence.Visible)
                {
                    if (componentOccurrence.SubOccurrences.Count > 0)
                    {
                        GetAssemblySurfaceBodies(componentOccurrence.SubOccurrences, pSurfaceBodies);
                    }
                    else
                    {
                        GetComponentOccurrenceSurfaceBodies(componentOccurrence, pSurfaceBodies);
                    }
                }
            }
        }

        /// <summary>
        /// Records the leaf occurrence's placement in the model under its name, then adds its
        /// visible solid bodies with that placement. For parts, it also adds visible work-surface
        /// bodies, but with a null transform.
        /// </summary>
        private void GetComponentOccurrenceSurfaceBodies(ComponentOccurrence pComponentOccurrence,
                                                         List<SurfaceBodyInfo> pSurfaceBodies)
        {
            // Registered before the bodies are added, so the model holds this occurrence's
            // transform by the time any geometry named after it arrives.
            BBMatrix44 transformationMatrix = GetTransformationMatrix(pComponentOccurrence.Transformation);        
            m_o3DModel.AddComponentInstanceTransform(pComponentOccurrence.Name, transformationMatrix);            
           

            foreach (SurfaceBody surfaceBody in pComponentOccurrence.Definition.SurfaceBodies)
            {
                if (surfaceBody.Visible)
                {
                    var surfaceBodyInfo = new SurfaceBodyInfo(pComponentOccurrence.Transformation,
                                                              pComponentOccurrence.Name, surfaceBody);
                    pSurfaceBodies.Add(surfaceBodyInfo);
                }
            }

            // Only part definitions expose work surfaces, so the check also makes the as-cast
            // below non-null.
            if (pComponentOccurrence.Definition.Type == ObjectTypeEnum.kPartComponentDefinitionObject)
            {
                Matrix transformationMat = pComponentOccurrence.Transformation;

                var partCompDef = pComponentOccurrence.Definition as PartComponentDefinition;
                foreach (WorkSurface workSurface in partCompDef.WorkSurfaces)
                {
                    foreach (SurfaceBody surfaceBody in workSurface.SurfaceBodies)
                    {
                        if (surfaceBody.Visible)
                        {
                            var surfaceBodyInfo = new SurfaceBodyInfo(null,
                                                                      pComponentOccurrence.Name, surfaceBody);
                            pSurfaceBodies.Add(surfaceBodyInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies Inventor's 1-based 4x4 matrix into a BBMatrix44, writing source row i+1, column
        /// j+1 to [j, i], so the result is the transpose. For example, source cell (1, 4) lands at
        /// [3, 0]. A null matrix yields the identity.
        /// </summary>
        private BBMatrix44 GetTransformationMatrix(Matrix pTransformation)
        {
            if (pTransformation == null)
            {
                return BBMatrix44.Identity;
            }

            var retVal = BBMatrix44.Identity;
            for(int i=0; i<=3; i++)
            {
                for (int j = 0; j <= 3; j++)
                {
                    retVal[j, i] = pTransformation.get_Cell(i+1, j+1);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Handles only bodies whose render style has a texture file, faceting the whole body at
        /// once with its texture map. Untextured bodies return here and are faceted face by face in
        /// AddFaceToModel.
        /// </summary>
        private void AddFacesFromSurfaceBody(SurfaceBodyInfo pSurfaceBodyInfo)
        {
            StyleSourceTypeEnum styleSourceType;
            var renderStyle = pSurfaceBodyInfo.m_surfaceBody.GetRenderStyle(out styleSourceType);
            if (String.IsNullOrEmpty(renderStyle.TextureFilename))
            {
                return;
            }

            var nNumCoeff = 0;
            double[] coeffs = new double[0];
            pSurfaceBodyInfo.m_surfaceBody.GetExistingFacetTolerances(out nNumCoeff, out coeffs);
            // The tolerance is the smallest existing facet tolerance below 0.1, or 0.1 otherwise.
            // For example, existing {0.05, 0.2} gives 0.05, {0.3} gives 0.1, and none gives 0.1.
            double minTolerance = 0.1;

            foreach (var coeff in coeffs)
            {
                var existingTolerance = (double)coeff;
                if (existingTolerance < minTolerance)
                {
                    minTolerance = existingTolerance;
                }
            }

            int nMaxNormalIndex = 0;
            int nMaxCoordinateIndex = 0;
            double[] normals = new double[0];
            double[] textureCoords = new double[0];
            double[] vertexCoords = new double[0];
            int[] indices = new int[0];
            pSurfaceBodyInfo.m_surfaceBody.CalculateFacetsAndTextureMap(minTolerance,
                                                                        out nMaxNormalIndex, out nMaxCoordinateIndex,
                                                                        out vertexCoords, out normals,
                                                                        out indices, out textureCoords);

            // The scalar depends on the texture image file, so a missing or unreadable file throws
            // here and ends the whole conversion.
            var textureScalar = GetTextureScalar(textureCoords, renderStyle);
            var bbColor = RenderStyleToBBColor4(renderStyle);
            m_o3DModel.DoAddFace(bbColor,
                               pSurfaceBodyInfo.m_sComponentName,
                               renderStyle.TextureFilename,
                               vertexCoords,
                               indices,
                               textureCoords,
                               textureScalar);
        }

        /// <summary>
        /// Turns the collected bodies into model geometry, adds the current view's camera, and
        /// generates output. It returns without output when there are no bodies or when the user
        /// cancels the file choice, and the file is chosen before any faceting work.
        /// </summary>
        private void SurfaceBodiesToPDF(List<SurfaceBodyInfo> pSurfaceBodies, _3DConversion.ConversionType pConversionType)
        {
            if (pSurfaceBodies.Count == 0)
            {
                return;
            }

            var filename = UpdateFilename(pConversionType);
            if (String.IsNullOrEmpty(filename))
            {
                return;
            }

            var faces = new List<FaceInfo>();

            foreach (SurfaceBodyInfo surfaceBodyInfo in pSurfaceBodies)
            {
                // Textured bodies are added to the model here, one body at a time, while every
                // face of every body is queued below. Untextured geometry is therefore added after
                // all textured geometry.
                AddFacesFromSurfaceBody(surfaceBodyInfo);

                foreach (Face face in surfaceBodyInfo.m_surfaceBody.Faces)
                {
                    var faceInfo = new FaceInfo(surfaceBodyInfo.m_oTransformationMatrix,
                                                surfaceBodyInfo.m_sComponentName,
                                                face);
                    faces.Add(faceInfo);
                }
            }

            // AddFaceToModel skips textured faces, so only faces of untextured bodies are added to
            // the model.
            foreach (FaceInfo faceInfo in faces)
            {
                AddFaceToModel(faceInfo);
            }

            var activeView = InventorApplication.ActiveView;
            var camera = activeView.Camera;

            // Converts radians to degrees, e.g. π/4 becomes 45.
            var angle = camera.PerspectiveAngle * 180.0 / Math.PI;

            double width, height;
            camera.GetExtents(out width, out height);

            // Camera string layout: eye x,y,z | target x,y,z | up x,y,z | perspective flag | angle
            // in degrees | view height. Numbers use invariant culture formatting.
            var cameraString = String.Format(CultureInfo.InvariantCulture,
                                             "{0},{1},{2}|{3},{4},{5}|{6},{7},{8}|{9}|{10}|{11}",
                                             camera.Eye.X, camera.Eye.Y, camera.Eye.Z,
                                             camera.Target.X, camera.Target.Y, camera.Target.Z,
                                             camera.UpVector.X, camera.UpVector.Y, camera.UpVector.Z,
                                             camera.Perspective, angle, height);

            // White is set as the model's default color just before generation.
            m_o3DModel.m_defaultColor = new BBColor4(1.0f, 1.0f, 1.0f);
            m_o3DModel.SetCamera(cameraString);
            // The model is registered with the conversion class before GeneratePDF runs.
            _3DConversion.Set3DModel(m_o3DModel);
            m_o3DModel.GeneratePDF(pConversionType);
        }

        /// <summary>
        /// Defaults to showing the dialog. Only a string value "0" turns it off; a missing key, an
        /// empty value or a non-string value such as a DWORD leaves it on.
        /// </summary>
        private bool ShouldShowSaveAs()
        {
            bool bSaveAs = true;
            RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_KEY_PBPDF_INVENTOR);
            if (key != null)
            {
                string val = key.GetValue("3DShowSaveAs") as string;
                if (!string.IsNullOrEmpty(val))
                    bSaveAs = (val != "0");
            }

            return bSaveAs;
        }

        /// <summary>
        /// Derives the output path in the user's Documents folder from the active document's name
        /// and the output kind; it may prompt for a location. For example, "C:\Work\Bracket.ipt"
        /// with CreateU3D gives "&lt;Documents&gt;\Bracket.u3d". An empty result means the user
        /// cancelled.
        /// </summary>
        private string UpdateFilename(_3DConversion.ConversionType pConversionType)
        {
            var activeDocument = InventorApplication.ActiveDocument;

            string filename = activeDocument.FullFileName;

            // Every kind except CreateU3D, including clipboard copies, gets the .pdf extension.
            var extension = pConversionType == _3DConversion.ConversionType.CreateU3D ? ".u3d" : ".pdf";

            filename = System.IO.Path.GetFileNameWithoutExtension(filename) + extension;

            var myDocFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            filename = System.IO.Path.Combine(myDocFolder, filename);

            // Clipboard output returns before SetOptions is called, so the model gets no file name
            // for that kind.
            if (pConversionType == _3DConversion.ConversionType.CopyToClipboard)
                return filename;

            //Get the settings from the model, and only show save as if preference specifies to do so
            if (!ShouldShowSaveAs())
            {
                // Writes into m_o3DModel, so Convert must have created the model before this
                // method runs.
                m_o3DModel.SetOptions(filename, false);
                return filename;
            }

            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = (pConversionType == _3DConversion.ConversionType.CreatePDF)
                                        ? Resource.StrPDFFilter
                                        : Resource.StrU3DFilter;
            saveFileDialog.FileName = filename;
            // With RestoreDirectory set, the process's current directory is put back after the
            // dialog closes.
            saveFileDialog.FilterIndex = 0;
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                filename = saveFileDialog.FileName;
                m_o3DModel.SetOptions(filename, false);
            }
            else
            {
                // An empty name tells SurfaceBodiesToPDF to stop without exporting.
                filename = String.Empty;
            }
            return filename;
        }

        /// <summary>
        /// Adds one untextured face to the model with a texture scalar of 1. The texture coordinate
        /// array stays empty because GetFacetsFromFace never fills it.
        /// </summary>
        private void AddFaceToModel(FaceInfo pFaceInfo)
        {
            StyleSourceTypeEnum styleSourceType;
            var renderStyle = pFaceInfo.m_face.GetRenderStyle(out styleSourceType);

            //Texture coordinates not working at this time, and cannot get the texture scalar
            //to get the UVScalar.  UVScalar will revert to 1.0
            if (String.IsNullOrEmpty(renderStyle.TextureFilename) == false)
            {
                return;
            }

            var vertices = new double[0];
            var indices = new int[0];
            var textureCoordinates = new double[0];
            GetFacetsFromFace(pFaceInfo.m_face, ref vertices, ref indices, ref textureCoordinates);

            var bbColor = RenderStyleToBBColor4(renderStyle);
            m_o3DModel.DoAddFace(bbColor,
                               pFaceInfo.m_sComponentName,
                               renderStyle.TextureFilename,
                               vertices,
                               indices,
                               textureCoordinates,
                               1);
        }

        /// <summary>
        /// Facets one face with the same tolerance rule used for bodies (smallest existing
        /// tolerance below 0.1, else 0.1). For a textured face no call is made, so the arrays come
        /// back exactly as passed in.
        /// </summary>
        private void GetFacetsFromFace(Face pFace, ref double[] pVertices, ref int[] pIndices,
                                       ref double[] pTextureCoordinates)
        {
            int nNumCoeff = 0;
            double[] coeffs = new double[0];
            pFace.GetExistingFacetTolerances(out nNumCoeff, out coeffs);
            double minTolerance = 0.1;

            foreach (var coeff in coeffs)
            {
                var existingTolerance = (double)coeff;
                if (existingTolerance < minTolerance)
                {
                    minTolerance = existingTolerance;
                }
            }

            int nMaxNormalIndex = 0;
            int nMaxCoordinateIndex = 0;
            var normals = new double[0];

            StyleSourceTypeEnum styleSourceType;
            // The render style is read again here, independent of the caller's own lookup.
            var renderStyle = pFace.GetRenderStyle(out styleSourceType);
            var bTextures = String.IsNullOrEmpty(renderStyle.TextureFilename) == false;
            if (bTextures == false)
            {
                //Texture coordinates not working at this time
                pFace.CalculateFacets(minTolerance,
                                      out nMaxNormalIndex, out nMaxCoordinateIndex,
                                      out pVertices, out normals, out pIndices);
            }
        }

        /// <summary>
        /// Returns the texture image's physical width in centimeters times the render style's
        /// texture scale. For example, 300 px at 96 dpi gives 2.54 × 300 / 96 = 7.9375, and a scale
        /// of 2 gives 15.875. The coordinate array needs at least two values or the first reads
        /// throw.
        /// </summary>
        private double GetTextureScalar(double[] pTextureCoords, RenderStyle pRenderStyle)
        {
            var uMin = pTextureCoords[0];
            var uMax = pTextureCoords[0];
            var vMin = pTextureCoords[1];
            var vMax = pTextureCoords[1];
            var nCount = pTextureCoords.Length;
            for (var i = 0; i < nCount; i += 2)
            {
                if (pTextureCoords[i + 0] < uMin)
                {
                    uMin = pTextureCoords[i + 0];
                }
                if (pTextureCoords[i + 0] > uMax)
                {
                    uMax = pTextureCoords[i + 0];
                }
                if (pTextureCoords[i + 1] < vMin)
                {
                    vMin = pTextureCoords[i + 1];
                }
                if (pTextureCoords[i + 1] > vMax)
                {
                    vMax = pTextureCoords[i + 1];
                }
            }

            var bitmap = (new Bitmap(pRenderStyle.TextureFilename));

            // 2.54 × pixels / dots per inch converts the bitmap width to centimeters; the bitmap
            // is disposed before the scale is applied, releasing the file handle.
            var width = 2.54 * bitmap.Width / (bitmap.HorizontalResolution);
            bitmap.Dispose();
            width *= pRenderStyle.TextureScale;

            return width;
        }

        /// <summary>
        /// Converts the diffuse bytes to 0–1 floats and passes opacity as the first argument, e.g.
        /// R=128 becomes 128/255 ≈ 0.502. The 255 starting values are always overwritten by the out
        /// parameters.
        /// </summary>
        private BBColor4 RenderStyleToBBColor4(RenderStyle pRenderStyle)
        {
            byte R = 255;
            byte G = 255;
            byte B = 255;
            pRenderStyle.GetDiffuseColor(out R, out G, out B);

            var bbColor = new BBColor4((float)(pRenderStyle.Opacity), (float)R / 255, (float)G / 255, (float)B / 255);
            return bbColor;
        }

        /// <summary>
        /// The log, help and about handlers log failures without showing them to the user.
        /// </summary>
        protected virtual void ButtonDefinition_ShowLog(NameValueMap context)
        {
            try
            {
                SelviDex.GUI.GUITap.ShowLog(PushbuttonPub.log);
            }
            catch (System.Exception ex)
            {
                PushbuttonPub.log.Err("Button.ShowLog", null, ex);
            }
        }

        protected virtual void ButtonDefinition_ShowHelp(NameValueMap context)
        {
            try
            {
                m_oPushbuttonPub.GUI.ShowHelp();
            }
            catch (System.Exception ex)
            {
                PushbuttonPub.log.Err("Button.ShowHelp", null, ex);
            }
        }

        protected virtual void ButtonDefinition_ShowAboutWindow(NameValueMap context)
        {
            try
            {
                // The about window is given the plugin's window handle, which comes from
                // m_oPushbuttonPub; that object is set up only by a constructor that got that far.
                m_oPushbuttonPub.GUI.ShowAbout(m_oPushbuttonPub.Plugin.Hwnd);
            }
            catch (System.Exception ex)
            {
                PushbuttonPub.log.Err("Button.ShowAboutWindow", null, ex);
            }
        }

        /// <summary>
        /// Loads the saved 3D settings into the dialog and persists them only when the user
        /// confirms with OK. The using declaration disposes the dialog when the method ends.
        /// </summary>
        protected virtual void ButtonDefinition_ShowSettings(NameValueMap context)
        {
            using var dlg = new Dialog3DSettings();
            var ts = new ThreeDSettings();
            ts.Load();
            dlg.Init(ts);
            var dr = dlg.ShowDialog();
            if (dr == DialogResult.OK)
            {
                dlg.SaveSettings();
            }
        }
    }

    /// <summary>
    /// Carries one face with the owning component's name and placement matrix; the matrix is null
    /// for part bodies and work-surface bodies.
    /// </summary>
    public class FaceInfo
    {
        public Matrix m_oTransformationMatrix;
        public String m_sComponentName;
        public Face m_face;

        public FaceInfo(Matrix pTransformationMatrix,
                        String pComponentName,
                        Face pFace)
        {
            m_oTransformationMatrix = pTransformationMatrix;
            m_sComponentName = pComponentName;
            m_face = pFace;
        }
    }

    /// <summary>
    /// Carries one surface body with its component name and occurrence transform; the transform is
    /// null for part documents and work surfaces, which GetTransformationMatrix would treat as the
    /// identity.
    /// </summary>
    public class SurfaceBodyInfo
    {
        public Matrix m_oTransformationMatrix;
        public String m_sComponentName;
        public SurfaceBody m_surfaceBody;

        public SurfaceBodyInfo(Matrix pTransformationMatrix,
                               String pComponentName,
                               SurfaceBody pSurfaceBody)
        {
            m_oTransformationMatrix = pTransformationMatrix;
            m_sComponentName = pComponentName;
            m_surfaceBody = pSurfaceBody;
        }
    }
}
