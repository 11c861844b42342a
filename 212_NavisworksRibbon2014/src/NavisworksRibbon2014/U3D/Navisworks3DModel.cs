/*
 * Converts the current Navisworks selection into a U3D scene and, when asked, wraps that scene in
 * a one-page PDF with a 3D annotation. GenerateU3DFileStub runs GenerateU3DFile on the progress
 * form's thread. GenerateU3DFile calls ParseChildren to split the selection into group categories
 * and exported elements, and writes one group node per category. It then calls Generate3DObjects,
 * which turns each element's COM path into meshes and lines through Create3DObject, Insert3DObject
 * and InsertLines. XML from GenerateMetadata waits in m_sMetadata until the next node created
 * takes it, so it must be built just before that node. The name counter, category map and material
 * map are instance state shared by all these calls.
 */
namespace NavisworksRibbon2014.U3D
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Text.RegularExpressions;

    using NavisworksRibbon2016.Properties;
    using NavisworksRibbon2014.Settings;

    using Mirilix.Core.Utilities.GUI;
    using DradeZa;
    using DradeZa.Annotations;
    using Mirilix.Core.NORTEVEX;
    using Mirilix.Core.Graphics;
    using DradeZa.PDFTypes;
    using Mirilix.Windows.Utilities;
    using Mirilix.Windows.Utilities.Brand;
    using Mirilix.Windows.Utilities.UI;
    using Mirilix.Core.NORTEVEX.U3D.Blocks;
    using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
    using Mirilix.Core.NORTEVEX.U3D;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.Util;

    using Autodesk.Navisworks.Api;
    using Autodesk.Navisworks.Api.ComApi;
    using Autodesk.Navisworks.Api.DocumentParts;
    using Autodesk.Navisworks.Api.Interop.ComApi;
    using Autodesk.Navisworks.Api.Geometry;
    using Microsoft.VisualBasic.Devices;

    using Application = System.Windows.Forms.Application;

    #endregion // Using Directives


    /// <summary>
    /// Class that represents the navisworks 3d model to u3d objects conversion
    /// </summary>
    public class Navisworks3DModel
    {
        #region Private Constants

        /// <summary>
        /// The minimum of available physical memory before export up error
        /// </summary>
        private const ulong MIN_AVAILABLE_PHYSICAL_MEMORY = 209715200UL; //200 MB 

        #endregion

        #region Public Member Variables

        #region Logger

        /// <summary>
        /// Public instance of log window
        /// </summary>
        public WinLogger Logger;

        #endregion

        #endregion //Public Member Variables

        #region Private Member variables

        /// <summary>
        /// Call back interface
        /// </summary>
        private IProgressCallback m_oCallback;

        /// <summary>
        /// Instance of settings
        /// </summary>
        protected ThreeDSettings m_oSettings;

        /// <summary>
        /// Converted object count
        /// </summary>
        protected int m_iObjCount;

        /// <summary>
        /// Converted line count
        /// </summary>
        protected int m_iLineCount;

        /// <summary>
        /// Declared here but not read or written by any method in this class.
        /// </summary>
        protected int cnt;

        /// <summary>
        /// Metadata for 3D object
        /// </summary>
        protected string m_sMetadata;

        /// <summary>
        /// U3D child item collection
        /// </summary>
        protected ModelItemCollection m_oElements;

        /// <summary>
        /// Names list of generated categories
        /// </summary>
        protected Dictionary<string, int> m_oNamesList = new Dictionary<string, int>();

        /// <summary>
        /// Material description list descriptopm
        /// </summary>
        protected Dictionary<string, int> m_oMatterialDescription = new Dictionary<string, int>();

        /// <summary>
        /// Navisworks categories collection
        /// </summary>
        protected Dictionary<string, NavisworksCategory> m_oCategories = new Dictionary<string, NavisworksCategory>();

        #endregion

        #region Public Properties

        /// <summary>
        /// Set to true by IsAvailablePhysicalMemoryEnough when free memory falls below the limit,
        /// so a caller can tell a low-memory stop from other false results; this class never sets
        /// it back to false.
        /// </summary>
        public bool NotEnoughPhysicalMemoryToFinishExport { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Subscribing here is what gives GenerateU3DEvent a target, so GenerateU3DFileStub can
        /// invoke it on any instance built through this constructor.
        /// </summary>
        public Navisworks3DModel()
        {
            // The event holds just this one handler, so invoking it returns the bool from
            // GenerateU3DFile.
            this.GenerateU3DEvent += new GenerateU3DDelegate(this.GenerateU3DFile);
        }


        #endregion

        #region Public Methods

        #region GenerateU3DFileStub

        /// <summary>
        /// The form passed in must also implement IProgressCallback, or the cast throws
        /// InvalidCastException before any work starts.
        /// </summary>
        public bool GenerateU3DFileStub(string fileName, int postprocessing, Form pCallback)
        {
            // The form is kept as the progress callback, and the later export steps update it and
            // check it for cancellation.
            m_oCallback = (IProgressCallback)pCallback;

            // Form.Invoke runs the delegate on the thread that owns the form and blocks until it
            // returns, handing back the handler's bool as an object, which the next line unboxes.
            object obj = pCallback.Invoke(this.GenerateU3DEvent, fileName, postprocessing);

            return (bool)obj;
        }

        #endregion

        #region Reset

        /// <summary>
        /// Clearing the cached settings makes the next Get3DSettings call load them again, so each
        /// export picks up the user's current options.
        /// </summary>
        protected void Reset()
        {
            m_oSettings = null;
        }

        #endregion

        #region GenerateU3DFile

        /// <summary>
        /// Returns false when ParseChildren is cancelled, when nothing is exported, when
        /// Generate3DObjects is cancelled or runs short of memory, or when the PDF step fails;
        /// otherwise it returns true after the file is written.
        /// </summary>
        public bool GenerateU3DFile(string fileName, int postprocessing)
        {
            this.Reset();

            // Only the items the user has selected in the active document are exported; an empty
            // selection leads to the no-objects message further down.
            ModelItemCollection selectedElements = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems;

            // The progress range counts every selected item and all of its descendants, which can
            // be more than the number of elements ParseChildren finally yields.
            int iNumberOfElementsToExport = selectedElements.DescendantsAndSelf.Count(); // all selected items

            ModelItemCollection newItems = new ModelItemCollection();

            if (m_oCallback != null)
            {
                ((FormProgress)m_oCallback).Text = Resources.strGeneratingCategories;
                ((FormProgress)m_oCallback).EnableTimer = false;
                // The bar's range is set once for the category pass; Generate3DObjects sets it
                // again for the object pass.
                m_oCallback.Begin(0, iNumberOfElementsToExport);
                Application.DoEvents();
            }

            // Loaded once here and cached; ParseChildren, EscapeXMLEntities and the later steps
            // all reuse this same instance.
            ThreeDSettings settings = this.Get3DSettings();

            // Both maps are rebuilt for every run, so duplicate-name suffixes and categories from
            // an earlier export do not carry into this one.
            m_oNamesList = new Dictionary<string, int>();
            m_oCategories = new Dictionary<string, NavisworksCategory>();

            List<NavisworksElement> elements = new List<NavisworksElement>();

            // newItems is shared across the whole recursion so an item is turned into an element
            // only once; elements collects, in order, what Generate3DObjects will convert.
            if (!this.ParseChildren(selectedElements, "", settings.ExcludeATTDEF, ref newItems, ref elements))
            {
                return false;
            }

            // The null check is defensive, since the list is created just above; zero elements
            // means every item was skipped, for example by the ATTDEF filter.
            if (elements == null || elements.Count == 0)
            {
                MessageBox.Show(Resources.strNoU3DObjectsGenerated, Resources.strError, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }

            // Group node "All" is the root of the scene; the default view node is added next to
            // it.
            string u3dDefaultView = "All";

            // The group, view, model, material, shader and model-resource palettes of this U3DFile
            // are all filled before WriteToFile serialises it.
            U3DFile u3d = new U3DFile();
            U3DBlockGroupNode groupNode = new U3DBlockGroupNode(u3dDefaultView);
            u3d.NodePalette.Add(u3dDefaultView, groupNode);

            U3DBlockViewNode viewNode = new U3DBlockViewNode("Default", "camera_navisworks");
            u3d.ViewNodePalette.Add("Default", viewNode);

            // create all the categories
            foreach (string values in m_oCategories.Keys)
            {
                // A category's ParentName is the name of the category it was found under, or the
                // empty string at the top level, so these group nodes rebuild the selection's
                // hierarchy.
                NavisworksCategory cat = m_oCategories[values];

                // Each category name comes from GetName, so it is unique and can serve as both the
                // node name and the palette key.
                U3DBlockGroupNode newNode = new U3DBlockGroupNode(cat.Name, cat.ParentName);

                // When properties are exported, a category node carries the properties of the
                // model item it came from.
                if ((settings != null) && (settings.ExportProperties))
                {
                    // GenerateMetadata leaves the XML in m_sMetadata, or the empty string when the
                    // item has no property categories, in which case no metadata is attached.
                    this.GenerateMetadata(cat.Item);
                    if (!string.IsNullOrEmpty(m_sMetadata))
                    {
                        string sMetadata = m_sMetadata;
                        var md = new U3DMetaData(sMetadata);
                        newNode.AddMetaData(md);
                        // The shared buffer is cleared once it is used so the next node cannot
                        // take the same metadata.
                        m_sMetadata = null;
                    }
                }

                // Keys come from m_oCategories, which has one entry per category name.
                u3d.NodePalette.Add(cat.Name, newNode);
            }

            ((FormProgress)m_oCallback).SetText(Resources.strAllCategoriesGenerated);

            // A false result here means the user cancelled or free memory dropped below the limit.
            if (!this.Generate3DObjects(u3d, elements))
            {
                return false;
            }

            ((FormProgress)m_oCallback).SetText(Resources.strSavingU3DFile);

            ((FormProgress)m_oCallback).Text = BrandManager.ProductNameShort;
            // Lets the form repaint the new text before the write, which may take a while and runs
            // on this same thread.
            Application.DoEvents();

            // The U3D is always written to the requested path first, even when a PDF is the final
            // output.
            u3d.WriteToFile(fileName);

            // A value of 1 asks for the PDF; any other value keeps only the U3D file.
            if (postprocessing == 1)
            {
                ((FormProgress)m_oCallback).Text = "Saving PDF file...";
                Application.DoEvents();
                // The PDF name is the U3D path without its extension, e.g. C:\out\model.u3d gives
                // C:\out\model; no extension is added here.
                string outputPDFFileName = Path.GetDirectoryName(fileName) + @"\" + Path.GetFileNameWithoutExtension(fileName);
                // If the PDF step fails, the U3D file is left on disk.
                if (!this.GeneratePDFFromU3D(outputPDFFileName, fileName))
                {
                    return false;
                }
                // The temporary U3D is removed once the PDF has been made; a failed delete is
                // ignored and the export still reports success.
                try
                {
                    File.Delete(fileName);
                }
                catch (Exception)
                {
                }

            }

            return true;
        }

        #endregion

        #region Get3DSettings

        /// <summary>
        /// Lazy loader: builds and loads the settings on first use and returns the cached object
        /// until Reset clears it.
        /// </summary>
        protected ThreeDSettings Get3DSettings()
        {
            if (m_oSettings == null)
            {
                m_oSettings = new ThreeDSettings();
                m_oSettings.Load();
            }
            
            return m_oSettings;
        }

        #endregion

        #region GeneratePDFFromU3D

        /// <summary>
        /// Builds a one-page document with a single 3D annotation that shows the U3D file and saves
        /// it. It returns false when the model data or views cannot be set, when saving fails, or
        /// when any exception is thrown, which is reported; it returns true without saving if the
        /// new page cannot be found.
        /// </summary>
        public bool GeneratePDFFromU3D(string outputPDFFileName, string inputU3DFileName)
        {
            try
            {

                Documents docs = new Documents((GlobalPDFRes)null);
                DradeZa.Document newDoc = docs.CreateNewDocument();

                // A fresh settings instance is loaded here instead of the cached one, so this
                // method also works when it is called on its own.
                ThreeDSettings settings = new ThreeDSettings();
                settings.Load();

                // The transaction opened here is closed in the finally block on every exit path,
                // including the early returns.
                DocumentTransaction trans = newDoc.TransactionStart(@"*GeneratePDFFromU3D", DocTransRebuildEnum.None);

                try
                {
                    // The page is inserted at index 0 and sized from the settings, so the
                    // annotation rectangle below covers the whole page.
                    newDoc.Pages.Insert(0, settings.Width, settings.Height, 1, DradeZa.Page.PageStyleEnum.None, (PDFBitmap)null, ImageTypeEnum.NotSpecified);
                    DradeZa.Page defaultPage = newDoc.DocCatalog.Pages[0];

                    if (defaultPage != null)
                    {
                        Annotation3D ann3d = defaultPage.Annotations.Add(AnnotationTypeEnu.ThreeD, null) as Annotation3D;

                        if (ann3d != null)
                        {

                            //Now adding 3D object to it
                            using (FileStream fs = File.OpenRead(inputU3DFileName))
                            {
                                // The stream is read while it is open, and the using block closes
                                // it before the U3D file can be deleted.
                                if (!ann3d.SetModelData(fs, new BBRectangleF(0, 0, defaultPage.Width, defaultPage.Height)))
                                {
                                    return false;
                                }
                            }

                            // True when the AddDefaultView flag is set in View3DAddType; this
                            // decides whether the built views replace the model's default view.
                            bool bDefaultViewOverwritten = ((settings.View3DAddType & Types.Group3DViewsAddTypes.AddDefaultView) == Types.Group3DViewsAddTypes.AddDefaultView);

                            // Sets the first view in the list
                            bool bHasWrappedModelView = false;

                            // The view builder fills bHasWrappedModelView through ref, and
                            // SetModelViews then needs that value.
                            List<DradeZa.PDFGraphics3D.View3D> views = Mirilix.Windows.PDF.PDFGraphics3DWin.ViewListBuilder.BuildViews(ann3d, false, settings.View3DAddType, settings.Background, settings.Lighting, settings.RenderMode, ref bHasWrappedModelView);
                            if (!ann3d.SetModelViews(bDefaultViewOverwritten, false, bHasWrappedModelView, views))
                            {
                                return false;
                            }
                        }

                        // Unloading the page's annotations before SaveAs is a step this code keeps
                        // on every successful path.
                        defaultPage.Annotations.Unload(true);

                        bool bSuccess = newDoc.SaveAs(outputPDFFileName, DradeZa.Document.SaveTypeEnum.Incremental, -1);
                        return bSuccess;
                    }

                }
                finally
                {
                    newDoc.TransactionEnd();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }

            return true;
        }

        #endregion

        #region Create3DObject

        /// <summary>
        /// Builds one exported object from a COM path; objectIndex must be the same element's
        /// position in m_oElements, from which the name, colour and opacity are read. The geometry
        /// is placed around the average origin of the fragments. For example, two fragments whose
        /// local-to-world origins are (0,0,0) and (10,0,0) give an offset of (5,0,0): vertices are
        /// stored relative to (5,0,0), and the object's matrix moves them back.
        /// </summary>
        protected Navisworks3DObject Create3DObject(InwOaPath3 path, int objectIndex)
        {
            // The listener collects the triangles and lines that GenerateSimplePrimitives emits
            // for every fragment into one mesh and one line list.
            CallbackGeomListener listener = new CallbackGeomListener();

            // Iterate and generate simple primitives
            InwNodeFragsColl nodeFrags = path.Fragments();
            int iFragsCount = nodeFrags.Count;

            BBVector3 offsetVec = BBVector3.Zero;

            foreach (InwOaFragment3 node in nodeFrags)
            {
                BBMatrix44 mtxNode = GetMatrix(node);

                // Each fragment adds its transformed origin divided by the fragment count, so
                // after the loop offsetVec is their mean.
                offsetVec += BBVector3.TransformCoordinate(BBVector3.Zero, ref mtxNode) / iFragsCount;
            }

            BBMatrix44 offset = BBMatrix44.Translation(offsetVec);
            Navisworks3DObject obj3d = new Navisworks3DObject();
            obj3d.TransformationMatrix = offset;
            listener.OFfsetTransformationMatrix = offset;

            BBMatrix44 mtxOffsetInv = BBMatrix44.Invert(offset);

            foreach (InwOaFragment3 node in nodeFrags)
            {
                // Removing the offset from each fragment's world matrix keeps the vertex values
                // small and centred, while the object's TransformationMatrix still places them in
                // world space.
                listener.ActiveTransformationMatrix = GetMatrix(node) * mtxOffsetInv;
                node.GenerateSimplePrimitives(nwEVertexProperty.eNORMAL, listener);
            }

            // Bounding box should be calculated after every fragment is set.
            obj3d.WorldBoundingBox.Union(listener.ActiveMesh.WorldBoundingBox);                

            obj3d.Lines = listener.Lines;
            obj3d.Meshes.Add(listener.ActiveMesh);

            obj3d.DisplayName = m_oElements[objectIndex].DisplayName;

            // An unnamed item takes the display name of its first descendant, if that one has a
            // name.
            if (string.IsNullOrEmpty(obj3d.DisplayName) == true && m_oElements[objectIndex].Descendants != null)
            {
                var descendant = m_oElements[objectIndex].Descendants.First;
                if (descendant != null && string.IsNullOrEmpty(descendant.DisplayName) == false)
                {
                    obj3d.DisplayName = descendant.DisplayName;
                }
            }

            // Only the first-child chain is searched for geometry: each step goes to
            // Children.First and stops at the first geometry found or at a leaf, so geometry under
            // a later sibling is not found.
            ModelGeometry itemGeomtry = m_oElements[objectIndex].Geometry;
            if (itemGeomtry == null && m_oElements[objectIndex].Children != null)
            {
                ModelItem propertyChangingItem = m_oElements[objectIndex].Children.First;
                while (propertyChangingItem != null)
                {
                    itemGeomtry = propertyChangingItem.Geometry;
                    if (itemGeomtry != null)
                        break;
                    if (propertyChangingItem.Children != null)
                    {
                        propertyChangingItem = propertyChangingItem.Children.First;
                    }
                    else
                    {
                        propertyChangingItem = null;
                    }
                }
            }
            if (itemGeomtry != null)
            {
                obj3d.HasGeometry = true;
                // Values above 1 are taken as percentages: 40 gives opacity 1 - 0.4 = 0.6, while
                // 0.25 gives 0.75. A value of exactly 1 goes to the second branch and gives 0.
                if (itemGeomtry.ActiveTransparency > 1.0)
                {
                    obj3d.Opacity = (float)(1 - ((itemGeomtry.ActiveTransparency) / 100.000));
                }
                else
                {
                    obj3d.Opacity = (float)(1 - ((itemGeomtry.ActiveTransparency)));
                }
                // The colour channels run from 0 to 1 and are scaled to bytes and truncated, e.g.
                // 0.5 gives 127.
                int iR = (int)(255 * itemGeomtry.ActiveColor.R);
                int iG = (int)(255 * itemGeomtry.ActiveColor.G);
                int iB = (int)(255 * itemGeomtry.ActiveColor.B);

                obj3d.ActiveColor = System.Drawing.Color.FromArgb(iR, iG, iB);
            }

            // Pure white is treated as having no real colour, so the material attribute category
            // is read in its place and may replace both colour and opacity.
            if (obj3d.ActiveColor.R == 255 && obj3d.ActiveColor.G == 255 && obj3d.ActiveColor.B == 255)
            {
                GetACADColor(m_oElements[objectIndex], ref obj3d);
            }
            return obj3d;
        }

        #endregion

        #region GetMatrix

        /// <summary>
        /// Gets the matrix.
        /// </summary>
        /// <param name="frag">The frag.</param>
        /// <returns></returns>
        private static BBMatrix44 GetMatrix(InwOaFragment3 frag)
        {
            // The 16 values are read from array indices 1 to 16 and filled row by row, M11 to M44.
            InwLTransform3f node_trans = frag.GetLocalToWorldMatrix();
            Array m = (Array)node_trans.Matrix;

            BBMatrix44 mtxResult = new BBMatrix44();

            mtxResult.M11 = (double)m.GetValue(1);
            mtxResult.M12 = (double)m.GetValue(2);
            mtxResult.M13 = (double)m.GetValue(3);
            mtxResult.M14 = (double)m.GetValue(4);
            mtxResult.M21 = (double)m.GetValue(5);
            mtxResult.M22 = (double)m.GetValue(6);
            mtxResult.M23 = (double)m.GetValue(7);
            mtxResult.M24 = (double)m.GetValue(8);
            mtxResult.M31 = (double)m.GetValue(9);
            mtxResult.M32 = (double)m.GetValue(10);
            mtxResult.M33 = (double)m.GetValue(11);
            mtxResult.M34 = (double)m.GetValue(12);
            mtxResult.M41 = (double)m.GetValue(13);
            mtxResult.M42 = (double)m.GetValue(14);
            mtxResult.M43 = (double)m.GetValue(15);
            mtxResult.M44 = (double)m.GetValue(16);

            return mtxResult;
        }

        #endregion

        #region GetACADColor

        /// <summary>
        /// Looks in the item's material attribute category, first for a property whose text holds
        /// R, G, B and A values, and then for a property whose name contains _reflectance. Either
        /// one, when found, sets HasGeometry.
        /// </summary>
        protected void GetACADColor(ModelItem modelItem, ref Navisworks3DObject nwObject)
        {
            PropertyCategory pc = modelItem.PropertyCategories.FindCategoryByName("LcOaProteinMaterialAttribute");

            if (pc != null)
            {
                foreach (DataProperty prop in pc.Properties)
                {
                    // Each property's text form is matched, so the property name does not matter
                    // in this first pass.
                    string sValue = prop.ToString();

                    //R:0.560784, G:0, B:0.0823529, A:0.216216,
                    Regex colorRegExp = new Regex("R:(?<red>([0-9,.]+)), G:(?<green>([0-9,.]+)), B:(?<blue>([0-9,.]+)), A:(?<alpha>([0-9,.]+))");

                    // For text such as "R:0.5, G:0, B:1, A:0.2" the colour becomes (127, 0, 255)
                    // and the opacity 0.2.
                    Match colorMatch = colorRegExp.Match(sValue);

                    if (colorMatch.Success == true)
                    {
                        Group redGroup = colorMatch.Groups["red"];
                        Group greenGroup = colorMatch.Groups["green"];
                        Group blueGroup = colorMatch.Groups["blue"];
                        Group alphaGroup = colorMatch.Groups["alpha"];

                        float fRed = 1.0f;
                        // float.TryParse sets the out value to 0 when parsing fails, so the 1.0
                        // default does not survive a value that cannot be read.
                        float.TryParse(redGroup.Value, out fRed);
                        float fGreen = 1.0f;
                        float.TryParse(greenGroup.Value, out fGreen);
                        float fBlue = 1.0f;
                        float.TryParse(blueGroup.Value, out fBlue);
                        float fAlpha = 1.0f;
                        float.TryParse(alphaGroup.Value, out fAlpha);

                        nwObject.HasGeometry = true;
                        nwObject.Opacity = fAlpha;

                        nwObject.ActiveColor = System.Drawing.Color.FromArgb((int)(255.0f * fRed), (int)(255.0f * fGreen), (int)(255.0f * fBlue));

                        // Only the first property that matches is used.
                        break;
                    }
                }

                // This second pass runs after the colour pass, so a matching _reflectance value
                // replaces the opacity set from the alpha channel.
                foreach (DataProperty prop in pc.Properties)
                {
                    if (prop.Name.Contains("_reflectance"))
                    {
                        string sValue = prop.ToString();

                        // The double text is the part after "Double:" in the property's text form.
                        Regex colorRegExp = new Regex("Double:(?<double>([0-9,.]+))");

                        Match colorMatch = colorRegExp.Match(sValue);

                        if (colorMatch.Success == true)
                        {
                            Group doubleGroup = colorMatch.Groups["double"];

                            float fReflectance = 1.0f;
                            float.TryParse(doubleGroup.Value, out fReflectance);

                            nwObject.Opacity = fReflectance;
                            nwObject.HasGeometry = true;

                            break;
                        }
                    }
                }
            }

        }

        #endregion

        #region GetName

        /// <summary>
        /// Returns a name unique within this export. The first use of "Wall" gives "Wall", the
        /// second "Wall - 2", the third "Wall - 3". Categories and geometry share the same counter,
        /// and the name is filtered through EscapeXMLEntities before it is counted, so names that
        /// differ only in removed characters also get suffixes.
        /// </summary>
        public string GetName(string name)
        {
            name = this.EscapeXMLEntities(name);

            if (m_oNamesList.ContainsKey(name))
            {
                m_oNamesList[name]++;
                string sValue = name + " - " + m_oNamesList[name];
                return sValue;
            }
            else
            {
                // The stored count of 1 stands for the plain name, so the first duplicate gets
                // suffix 2.
                m_oNamesList.Add(name, 1);
                return name;
            }
        }

        #endregion

        #region EscapeXMLEntities

        /// <summary>
        /// Removes the non ASCII characters.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <returns>filtered string</returns>
        protected string EscapeXMLEntities(string inputString)
        {
            ThreeDSettings settings = this.Get3DSettings();
            if (settings == null || (settings != null && settings.RemoveCharacters == false))
            {
                return inputString;
            }

            // Every character above U+007F is dropped, e.g. "Café" becomes "Caf".
            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, @"[^\u0000-\u007F]", ""); // Removing non-ASCII Chars
            return inputString;
        }

        #endregion

        #region      Insert3DObject

        /// <summary>
        /// Inserts 3D object.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="u3d">The 3d.</param>
        /// <param name="parentName">The parent.</param>
        public void Insert3DObject(Navisworks3DObject obj, U3DFile u3d, string parentName)
        {
            // A null object is ignored without adding any nodes.
            if (obj == null)
            {
                return;
            }

            if (parentName != null)
            {
                parentName = this.EscapeXMLEntities(parentName);
            }

            // Lines are written first, so if m_sMetadata is set, the line node takes it and the
            // mesh node below gets none.
            if (obj.Lines.Count > 0)
            {
                this.InsertLines(obj, u3d, parentName);
            }

            List<U3DBaseFace> listU3DFaces;
            uint uiIndexOffset;

            listU3DFaces = new List<U3DBaseFace>();
            uiIndexOffset = 0;

            List<BBVector3> listVerts = new List<BBVector3>();

            // All meshes of the object are merged into one vertex list, and the triangle indices
            // are shifted by the vertices already added. If the first mesh has 4 vertices, index 0
            // of the second mesh becomes 4.
            foreach (Mesh mesh in obj.Meshes)
            {
                listVerts.AddRange(mesh.Vertices);

                int i = mesh.Triangles.Count();
                for (int j = 0; j < i; ++j)
                {
                    MeshTriangle tri = mesh.Triangles[j];

                    U3DBaseCornerInfo[] corners = new U3DBaseCornerInfo[3];
                    corners[0] = new U3DBaseCornerInfo();
                    corners[0].PositionIndex = (uint)tri.C1Index + uiIndexOffset;
                    corners[1] = new U3DBaseCornerInfo();
                    corners[1].PositionIndex = (uint)tri.C2Index + uiIndexOffset;
                    corners[2] = new U3DBaseCornerInfo();
                    corners[2].PositionIndex = (uint)tri.C3Index + uiIndexOffset;
                    U3DBaseFace uiFace = new U3DBaseFace(0, corners);
                    listU3DFaces.Add(uiFace);
                }

                uiIndexOffset += (uint)mesh.Vertices.Count;
            }

            // An object with no vertices, such as one with only lines, gets no model node,
            // material or mesh resource, and m_iObjCount is not advanced.
            if (listVerts.Count > 0)
            {
                int UVCount = listU3DFaces.Count;

                // The counter-based name is used only when the object has no display name.
                string geometryName = "object" + m_iObjCount;

                if (!string.IsNullOrEmpty(obj.DisplayName))
                {
                    geometryName = this.GetName(obj.DisplayName);
                }

                // Node and geometry share one name, which links the model node to the mesh
                // resource added under the same key below.
                string nodeName = geometryName;

                U3DBlockModelNode modelNode = new U3DBlockModelNode(nodeName, geometryName);

                // The parent's matrix is the object's offset translation; Generate3DObjects later
                // multiplies it by the centring translation.
                U3DParentNode modelParent = new U3DParentNode(parentName, obj.TransformationMatrix);

                if (!string.IsNullOrEmpty(m_sMetadata))
                {
                    string sMetadata = m_sMetadata;
                    var md = new U3DMetaData(sMetadata);
                    modelNode.AddMetaData(md);
                    m_sMetadata = null;
                }

                modelNode.SetParentNode(modelParent);

                u3d.NodePalette.Add(nodeName, modelNode);

                // Create a matrerial description
                U3DBlockMaterialResource material = U3DBlockMaterialResource.GetDefault(null);

                material.SetName("material_" + m_iObjCount);

                // Objects with no colour source get a fixed blue-green diffuse colour and keep the
                // default material's opacity.
                if (obj.HasGeometry == false)
                {
                    material.DiffuseColor = new BBColor4(0.01f, 0.5f, 0.7f);
                }
                else
                {
                    float fR = obj.ActiveColor.R / 255.0f;
                    float fG = obj.ActiveColor.G / 255.0f;
                    float fB = obj.ActiveColor.B / 255.0f;
                    material.DiffuseColor = new BBColor4(fR, fG, fB);
                    material.Opacity = obj.Opacity;
                }

                int iMaterialIndex = 0;

                // Materials are shared by colour and opacity: the text key joins the red, green,
                // blue and opacity values, so objects with equal values reuse one material and
                // shader.
                string sMaterialDescription = material.DiffuseColor.Red + "-" + material.DiffuseColor.Green + "-" + material.DiffuseColor.Blue + "-" + material.Opacity;

                if (m_oMatterialDescription.ContainsKey(sMaterialDescription) == false)
                {
                    // The index is taken from the palette count before this material is added, and
                    // the same index names the shader and sets the shading ID below.
                    iMaterialIndex = u3d.MaterialResourcePalette.Count - 1;

                    m_oMatterialDescription.Add(sMaterialDescription, iMaterialIndex);

                    u3d.MaterialResourcePalette.Add(material.Name, material);

                    // Create a shader resource
                    U3DBlockLitTextureShader shader = U3DBlockLitTextureShader.GetDefault(null);
                    shader.SetName("shader_" + iMaterialIndex);
                    shader.SetMaterialName(material.Name);
                    u3d.LitTextureShaderResourcePalette.Add(shader.Name, shader);

                }
                else
                {
                    iMaterialIndex = m_oMatterialDescription[sMaterialDescription];
                }

                // Both new and reused materials lead to the shader named from the stored index.
                modelNode.SetShadingModifier("shader_" + iMaterialIndex, ShaderAttribFlags.FaceInfoIsPresent);

                U3DShadingDescription shaderDesc = new U3DShadingDescription();
                // The shading ID is the material index plus one.
                shaderDesc.OriginalShadingID = (uint)(iMaterialIndex + 1);

                // Continuing resource.
                U3DBlockRightHemisphere mesh1 = new U3DBlockRightHemisphere(u3d,
                    nodeName,
                    new List<U3DShadingDescription>() { shaderDesc },
                    listVerts.ToArray(),
                    null,
                    listU3DFaces.ToArray(),
                    new BBColor4[0],
                    new BBColor4[0],
                    new U3DTextureCoord[0]);

                // The mesh resource is stored under geometryName, the name the model node points
                // to.
                u3d.ModelResourcePalette.Add(geometryName, mesh1);

                m_iObjCount++;
            }
        }

        #endregion

        #region      InsertLines

        /// <summary>
        /// Builds a line-set resource and model node from the object's line positions, taken in
        /// pairs as segment end points. Six positions give PositionCount 6 and LineCount 3. Every
        /// position gets the object's colour.
        /// </summary>
        public void InsertLines(Navisworks3DObject obj, U3DFile u3d, string parentName)
        {
            U3DBlockLineSet line1 = (U3DBlockLineSet)U3DBlockLineSet.GetDefault(null);

            line1.Positions = obj.Lines.ToArray();
            line1.PositionCount = (uint)obj.Lines.Count;
            line1.LineSetDescription.PositionCount = line1.PositionCount;
            line1.LineSetDescription.LineCount = line1.PositionCount / 2;

            // m_iLineCount gives unnamed line sets their default name; it is not reset between
            // exports in this class.
            string geometryName = "line" + m_iLineCount;

            if (!string.IsNullOrEmpty(obj.DisplayName))
            {
                geometryName = this.GetName(obj.DisplayName);
            }

            string nodeName = geometryName;

            U3DBlockLineSetContinuation contLineSet1 = new U3DBlockLineSetContinuation(line1, nodeName, obj.Lines.ToArray());
            line1.SetContinuation(contLineSet1);
            line1.SetName(nodeName);

            U3DBlockModelNode linenode1 = new U3DBlockModelNode(nodeName, geometryName);
            U3DParentNode lineparent1 = new U3DParentNode(parentName, obj.TransformationMatrix);

            // Takes any pending metadata and clears it, so Insert3DObject's mesh node will not
            // take it as well.
            if (!string.IsNullOrEmpty(m_sMetadata))
            {
                string sMetadata = m_sMetadata;
                var md = new U3DMetaData(sMetadata);
                linenode1.AddMetaData(md);
                m_sMetadata = null;
            }

            linenode1.SetParentNode(lineparent1);

            u3d.NodePalette.Add(nodeName, linenode1);

            BBColor4 color = new BBColor4(obj.ActiveColor.R / 255.0f, obj.ActiveColor.G / 255.0f, obj.ActiveColor.B / 255.0f);

            // One colour entry per position, all the same, so the diffuse colour count matches
            // PositionCount.
            line1.DiffuseColors = new BBColor4[line1.PositionCount];
            line1.DiffuseColorsList = new List<BBColor4>();
            for (int index = 0; index < line1.PositionCount; index++)
            {
                line1.DiffuseColors[index] = color;
                line1.DiffuseColorsList.Add(color);
            }

            line1.LineSetDescription.DiffuseColorCount = line1.PositionCount;
            line1.DiffuseCount = line1.PositionCount;

            // Each line end's colour index is set to its position index, so both ends of a line
            // read the uniform colour.
            foreach (U3DNewLineInfo lineInfo in line1.LineInfo)
            {
                lineInfo.HasDiffuseColors[0] = true;
                lineInfo.HasDiffuseColors[1] = true;

                lineInfo.DiffuseColorIndices[0] = lineInfo.FirstPositionIndex;
                lineInfo.DiffuseColorIndices[1] = lineInfo.SecondPositionIndex;
            }

            U3DShadingDescription sd = new U3DShadingDescription();
            sd.Attributes = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DShadingDescription.ShadingFlags.Diffuse;
            // The shading ID comes from the object counter plus one, which Insert3DObject advances
            // only after this call.
            sd.OriginalShadingID = (uint)m_iObjCount + 1;

            line1.LineSetDescription.AddShadingDescription(sd);

            u3d.ModelResourcePalette.Add(line1.Name, line1);

            m_iLineCount++;
        }

        #endregion

        #region      Generate3DObjects

        /// <summary>
        /// Converts each element, in order, into U3D nodes and resources, and then moves the whole
        /// scene so its bounding box is centred on the origin. It returns false on cancel or when
        /// free memory drops below the limit, leaving the partly built U3DFile unsaved.
        /// </summary>
        protected bool Generate3DObjects(U3DFile u3d, List<NavisworksElement> elements)
        {
            // Setting progrees bar
            int iProgressValue = 0;
            int iMaxValueProgressBar = elements.Count;

            if (m_oCallback != null)
            {
                ((FormProgress)m_oCallback).Text = Resources.strGenerationU3DObjects;
                ((FormProgress)m_oCallback).EnableTimer = false;
                m_oCallback.Begin(0, iMaxValueProgressBar);
                Application.DoEvents();
            }

            m_iObjCount = 0;

            // The material map is reset for each export so material reuse does not reach into an
            // earlier file.
            m_oMatterialDescription = new Dictionary<string, int>();
            ModelItemCollection selection = new ModelItemCollection();
            foreach (NavisworksElement element in elements)
            {
                selection.Add(element.Item);
            }
            // m_oElements is kept so Create3DObject can read the name, colour and geometry for
            // path j by index.
            m_oElements = selection;

            // The counter j below pairs each COM path with elements[j] and m_oElements[j], so the
            // paths must come back in the order the items were added.
            InwOpSelection elements1 = ComApiBridge.ToInwOpSelection(selection);

            ThreeDSettings settings = this.Get3DSettings();

            // Starts as an inverted box, maximum corner at MaxValue and minimum at MinValue, so
            // the first Union takes that object's bounds.
            BBBoundingBox entireBox = new BBBoundingBox(BBVector3.MaxValue, BBVector3.MinValue);

            int j = 0;
            //loop over all elements
            foreach (InwOaPath3 navisPath in elements1.Paths())
            {
                // Forces a garbage collection after every 1000th element; the counter only
                // advances when a progress form exists.
                if (iProgressValue > 0 && (iProgressValue % 1000) == 0)
                {
                    System.GC.Collect();
                }
                // Update the progress bar to show execution
                if (m_oCallback != null)
                {
                    // Cancel dialog
                    if (((Form)m_oCallback).DialogResult == DialogResult.Cancel)
                    {
                        ((FormProgress)m_oCallback).Result = 2;
                        return false;
                    }

                    // The progress text shows elements handled, the total, and objects written so
                    // far.
                    string strResult = string.Format(Resources.StrProcessingElement, ++iProgressValue, iMaxValueProgressBar, m_iObjCount);
                    m_oCallback.SetText(strResult);
                    m_oCallback.StepTo(iProgressValue);
                    Application.DoEvents();
                }

                string parentName = elements[j].ParentName;
                // Metadata must be generated just before Create3DObject and Insert3DObject,
                // because the first node they create takes it.
                if ((settings != null) && settings.ExportProperties == true)
                {
                    ModelItem modelItem = elements[j].Item;
                    this.GenerateMetadata(modelItem);
                }
                Navisworks3DObject newObj = this.Create3DObject(navisPath, j++);
                this.Insert3DObject(newObj, u3d, parentName);
                entireBox.Union(newObj.WorldBoundingBox);

                // The check runs after each object, so the export stops right after the object
                // that takes free memory below 200 MB.
                if (this.IsAvailablePhysicalMemoryEnough() == false)
                {
                    return false;
                }
            }

            // Update node parents
            BBMatrix44 center = BBMatrix44.Translation(-entireBox.Center);

            foreach (U3DBlockNode node in u3d.NodePalette.Values)
            {
                // Only model nodes are moved; group and view nodes keep their matrices.
                if (node is U3DBlockModelNode)
                {
                    foreach (Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode par in node.ParentNodes)
                    {
                        par.Matrix = par.Matrix * center;
                    }
                }
            }

            return true;
        }

        #endregion

        #region   GenerateMetadata

        /// <summary>
        /// Writes one item element whose name and value go through the same optional non-ASCII
        /// filter as node names.
        /// </summary>
        protected void AddNewItem(XmlWriter xw, string definition, string value)
        {
            xw.WriteStartElement("item");
            xw.WriteAttributeString("name", this.EscapeXMLEntities(definition));
            xw.WriteAttributeString("value", this.EscapeXMLEntities(value));
            xw.WriteEndElement();
        }

        /// <summary>
        /// Builds the metadata XML for one item into m_sMetadata: a root namespace element holding,
        /// for each property category, a header item with an empty value and then one item per
        /// property. An empty name and value item separates one category from the next. The result
        /// is the empty string when the item has no property categories.
        /// </summary>
        protected void GenerateMetadata(ModelItem modelItem)
        {
            m_sMetadata = null;
            using (StringWriter strWriter = new StringWriter())
            {
                int itemsCounter = 0;

                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                xmlSettings.OmitXmlDeclaration = true;
                using (XmlWriter xw = XmlWriter.Create(strWriter, xmlSettings))
                {
                    xw.WriteStartElement("namespace");
                    xw.WriteAttributeString("name", "Mirilix Navisworks PDF Plugin");

                    foreach (PropertyCategory pc in modelItem.PropertyCategories)
                    {
                        if (pc != null)
                        {
                            string propName = string.Empty;
                            string propValue = string.Empty;
                            int iPropCount = 0;

                            // The separator is written only before the second and later
                            // categories.
                            if (itemsCounter > 0)
                            {
                                propName = string.Empty;
                                propValue = string.Empty;

                                this.AddNewItem(xw, propName, propValue);
                            }
                            propName = pc.DisplayName;
                            propValue = string.Empty;

                            this.AddNewItem(xw, propName, propValue);

                            // Retrieve the Element DisplayName
                            foreach (DataProperty prop in pc.Properties)
                            {
                                if (prop == null)
                                {
                                    continue;
                                }
                                propName = prop.DisplayName;

                                try
                                {
                                    string t = prop.Value.DataType.ToString();

                                    // Removes the data-type prefix from the value text, e.g.
                                    // "DisplayString:Steel" becomes "Steel".
                                    propValue = prop.Value.ToString().Replace(t + ":", "");

                                    // A property whose value throws while being read or written is
                                    // skipped, and the rest of the category continues.
                                    this.AddNewItem(xw, propName, propValue);

                                    iPropCount++;
                                }
                                catch
                                {
                                }
                            }

                            itemsCounter++;
                        }
                    }
                    xw.WriteEndElement();
                }

                // With no categories the partly written XML is discarded and the empty string is
                // stored instead.
                if (itemsCounter == 0)
                {
                    m_sMetadata = string.Empty;
                    return;
                }

                m_sMetadata = strWriter.ToString();
            }
        }

        #endregion

        #region ParseChildren

        /// <summary>
        /// Walks the item tree depth-first and decides, for each item, whether it is skipped,
        /// exported as one element, or turned into a category whose children are walked in turn.
        /// Elements are added in the order found, each with the name of its enclosing category. It
        /// returns false only when the user cancels.
        /// </summary>
        protected bool ParseChildren(ModelItemCollection items, string categoryParent, bool excludeATTDEF, ref ModelItemCollection newItems, ref List<NavisworksElement> elements)
        {
            if (items == null)
            {
                return true;
            }

            foreach (ModelItem model in items)
            {
                // With the ATTDEF filter on, an item is skipped if its own class name, or that of
                // any child or grandchild, contains "ATTDEF"; deeper descendants are not checked.
                if (excludeATTDEF)
                {
                    if (model.ClassName.Contains("ATTDEF"))
                    {
                        continue;
                    }

                    bool bIsATTDEF = false;

                    if (model.Children.First != null)
                    {
                        foreach (ModelItem child in model.Children)
                        {
                            if (child.ClassName.Contains("ATTDEF"))
                            {
                                bIsATTDEF = true;
                                break;
                            }
                            else
                            {
                                if (child.Children.First != null)
                                {
                                    foreach (ModelItem subChild in child.Children)
                                    {
                                        if (subChild.ClassName.Contains("ATTDEF"))
                                        {
                                            bIsATTDEF = true;
                                            break;
                                        }
                                    }
                                    if (bIsATTDEF)
                                    {
                                        break;
                                    }
                                }

                            }
                        }
                    }

                    if (bIsATTDEF)
                    {
                        continue;
                    }
                }

                // Leaves are always exported as elements; only faces and face sets with geometry
                // bypass the newItems duplicate check.
                if (model.Children == null || model.Children.First == null)
                {
                    if ((model.ClassName.ToLower() == "face" || model.ClassName.ToLower() == "face set") && model.Geometry != null)
                    {
                        NavisworksElement element = new NavisworksElement();
                        element.ParentName = categoryParent;
                        element.Item = model;
                        elements.Add(element);
                    }
                    else
                    {
                        ModelItem itemToAdd = model;
                        // The element is added only if the Add made newItems grow, so an item that
                        // is already in the collection is not exported twice.
                        int count = newItems.Count;
                        newItems.Add(itemToAdd);
                        if (count != newItems.Count)
                        {
                            NavisworksElement element = new NavisworksElement();
                            element.ParentName = categoryParent;
                            element.Item = itemToAdd;
                            elements.Add(element);
                        }
                    }
                }
                else
                {
                    // Set when some child that has no geometry or has a display name occurs as
                    // exactly one instance; such an item becomes a category. Otherwise the whole
                    // item is exported as one element.
                    bool bExporAsParent = false;

                    int childCounter = model.Children.Count();


                    // Checking if it has Children with Geometry and no DisplayName
                    foreach (ModelItem childitem in model.Children)
                    {
                        if (childitem.Geometry == null || string.IsNullOrEmpty(childitem.DisplayName) == false)
                        {
                            int instanceCounter = 0;
                            // Counting stops once a second instance is found, since only the
                            // single-instance case matters.
                            foreach (ModelItem instance in childitem.Instances)
                            {
                                instanceCounter++;
                                if (instanceCounter > 1) break;
                            }

                            if (instanceCounter == 1)
                            {
                                bExporAsParent = true;
                                break;
                            }
                        }
                    }

                    if (bExporAsParent == false)
                    {
                        ModelItem itemToAdd = model;
                        int count = newItems.Count;
                        newItems.Add(itemToAdd);
                        if (count != newItems.Count)
                        {
                            NavisworksElement element = new NavisworksElement();
                            element.ParentName = categoryParent;
                            element.Item = itemToAdd;
                            elements.Add(element);
                        }
                    }
                    else
                    {
                        string sCategoryName = model.DisplayName;

                        // An unnamed item with a single child adds no category, and its children
                        // are filed under the parent's category.
                        if (string.IsNullOrEmpty(sCategoryName) == true && childCounter == 1)
                        {
                            sCategoryName = categoryParent;
                        }
                        else
                        {
                            //get the name of this object
                            sCategoryName = this.GetName(sCategoryName);

                            // GetName already makes the name unique, so this check only guards
                            // against a clash with an existing key.
                            if (m_oCategories.ContainsKey(sCategoryName) == false)
                            {
                                NavisworksCategory cat = new NavisworksCategory(sCategoryName, categoryParent);
                                cat.Item = model;
                                m_oCategories.Add(sCategoryName, cat);
                            }
                        }

                        if (m_oCallback != null)
                        {
                            // Cancel dialog
                            if (((Form)m_oCallback).DialogResult == DialogResult.Cancel)
                            {
                                ((FormProgress)m_oCallback).Result = 2;
                                return false;
                            }

                            string strResult = string.Format(Resources.StrProcessingSingleElement, sCategoryName);
                            m_oCallback.SetText(strResult);
                            Application.DoEvents();
                        }

                        // The children are copied into a new collection before the recursive call,
                        // which passes the same newItems and elements lists.
                        ModelItemCollection x = new ModelItemCollection();
                        foreach (ModelItem item in model.Children)
                        {
                            x.Add(item);
                        }

                        if (!this.ParseChildren(x, sCategoryName, excludeATTDEF, ref newItems, ref elements))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        #endregion

        #region IsAvailablePhysicalMemoryEnough

        /// <summary>
        /// Reads the free physical memory and reports false, setting
        /// NotEnoughPhysicalMemoryToFinishExport, when it is below 200 MB.
        /// </summary>
        private bool IsAvailablePhysicalMemoryEnough()
        {
            ComputerInfo CI = new ComputerInfo();
            ulong availMemeory;
            availMemeory = CI.AvailablePhysicalMemory;
            if (availMemeory < MIN_AVAILABLE_PHYSICAL_MEMORY)
            {
                this.NotEnoughPhysicalMemoryToFinishExport = true;
                return false;
            }
            return true;
        }

        #endregion

        #endregion

        #region Events


        #region GenerateU3DDelegate
        /// <summary>
        /// The signature matches GenerateU3DFile, so the event can be raised through Form.Invoke
        /// with the file name and the post-processing flag.
        /// </summary>
        internal delegate bool GenerateU3DDelegate(string outputFileName, int postprocessing);
        #endregion


        #region GenerateU3DEvent

        /// <summary>
        /// Event for generating U3D File
        /// </summary>
        internal event GenerateU3DDelegate GenerateU3DEvent;
        #endregion

        #endregion
    }
}
