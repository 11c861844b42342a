/*
 * Exports the current Navisworks selection to a U3D file and, optionally, wraps that file in a
 * one-page 3D PDF. The export runs on the progress form's thread. The selection tree is first
 * walked recursively into a flat list of exportable elements plus a set of named category groups.
 * Each element's geometry is then pulled through the COM API into a mesh centred on its own
 * fragments, with a colour and material, and added as a model node. Finally every model node is
 * shifted so the whole model's bounding-box centre sits at the origin. Naming, material
 * deduplication and metadata hand-off all rely on instance fields shared between these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ComApi;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Mirilix.NORTEVEX.U3D;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;
using System.IO;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using Mirilix.Utilities.GUI;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Autodesk.Navisworks.Api.ComApi;
using Mirilix;
using Mirilix.NORTEVEX;
using Mirilix.Windows.Utilities;
using Mirilix.Utilities.Brand;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Dialogs;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using NavisworksRibbon.Settings;
using System.Xml.Linq;
using DradeZa;
using System.Text.RegularExpressions;
using NavisworksRibbon.Properties;
using Application = System.Windows.Forms.Application;
using Color = System.Drawing.Color;

namespace NavisworksRibbon.U3D
{
    /// <summary>
    /// Holds per-export state: unique-name counters, categories, the material cache, the element
    /// list indexed by path position, and the pending metadata XML. One export should run at a time
    /// per instance.
    /// </summary>
    public class Navisworks3DModel
    {
        public WinLogger Logger;

        /// <summary>
        /// Handler shape for an export: returns false on failure or cancel; a postprocessing value
        /// of 1 also turns the written U3D into a PDF.
        /// </summary>
        internal delegate bool GenerateU3DDelegate(string outputFileName, int postprocessing);
        /// <summary>
        /// Backing delegate for GenerateU3DEvent; GenerateU3DFileStub invokes it through the
        /// progress form.
        /// </summary>
        private GenerateU3DDelegate _generateU3DEvent;


        /// <summary>
        /// Progress form cast to its callback interface; while null, progress reporting and the
        /// cancel checks are skipped.
        /// </summary>
        IProgressCallback m_oCallback;

        /// <summary>
        /// Cached settings; Reset clears it at the start of each export and Get3DSettings reloads
        /// it on first use.
        /// </summary>
        protected ThreeDSettings m_oSettings;
        /// <summary>
        /// Running count of model nodes actually added; it feeds the fallback "objectN" names and
        /// the material and shading-modifier names, and is zeroed per Generate3DObjects call.
        /// </summary>
        protected int m_iObjCount;
        protected int cnt;
        /// <summary>
        /// Maps each escaped name to how many times it has been handed out, so GetName can suffix
        /// repeats.
        /// </summary>
        protected Dictionary<string, int> m_oNamesList = new Dictionary<string, int>();
        /// <summary>
        /// Maps a "red-green-blue-opacity" key to a shader index, so objects with identical colour
        /// and opacity share one material and one shader.
        /// </summary>
        protected Dictionary<string, int> m_oMatterialDescription = new Dictionary<string, int>();
        /// <summary>
        /// Category groups found while parsing, keyed by their unique name; each becomes a group
        /// node under its parent category.
        /// </summary>
        protected Dictionary<string, NavisworksCategory> m_oCategories = new Dictionary<string, NavisworksCategory>();
        /// <summary>
        /// Metadata XML produced by GenerateMetadata and consumed by the next category or model
        /// node, which sets it back to null after attaching it.
        /// </summary>
        protected string m_sMetadata;
        /// <summary>
        /// Elements in the same order as the COM selection paths, so Create3DObject can find the
        /// ModelItem for path number i.
        /// </summary>
        protected ModelItemCollection m_oElements;

        //***THIS IS USED TO EXPORT THE MODEL
        public Navisworks3DModel()
        {
            // Registering GenerateU3DFile here is what makes invoking the event run the export.
            GenerateU3DEvent += this.GenerateU3DFile;
        }

        //***THIS IS USED TO EXPORT THE MODEL
        internal event GenerateU3DDelegate GenerateU3DEvent
        {
            // Lock-free add: combine with the current delegate and swap it in only if the field
            // still holds what was read; otherwise retry with the newer value.
            add
            {
                GenerateU3DDelegate oldEventHandler;
                GenerateU3DDelegate tmpEventHandler = _generateU3DEvent;
                do
                {
                    oldEventHandler = tmpEventHandler;
                    GenerateU3DDelegate newEventHandler =
                        (GenerateU3DDelegate)Delegate.Combine(oldEventHandler, value);
                    tmpEventHandler =
                        System.Threading.Interlocked.CompareExchange<GenerateU3DDelegate>(
                            ref _generateU3DEvent, newEventHandler, oldEventHandler);
                } while (tmpEventHandler != oldEventHandler);
            }
            // Same compare-and-swap retry loop as add, but removing the handler.
            remove
            {
                GenerateU3DDelegate oldEventHandler;
                GenerateU3DDelegate tmpEventHandler = _generateU3DEvent;
                do
                {
                    oldEventHandler = tmpEventHandler;
                    GenerateU3DDelegate newEventHandler =
                        (GenerateU3DDelegate)Delegate.Remove(oldEventHandler, value);
                    tmpEventHandler =
                        System.Threading.Interlocked.CompareExchange<GenerateU3DDelegate>(
                            ref _generateU3DEvent, newEventHandler, oldEventHandler);
                } while (tmpEventHandler != oldEventHandler);
            }
        }

        /// <summary>
        /// The form must implement IProgressCallback or the cast throws. Form.Invoke runs the event
        /// handlers on the form's thread, and the handler's bool result is returned.
        /// </summary>
        public bool GenerateU3DFileStub(string fileName, int postprocessing, Form pCallback)
        {
            m_oCallback = (IProgressCallback)pCallback;
            return (bool)pCallback.Invoke(this._generateU3DEvent, new object[]{fileName, postprocessing});
        }

        /// <summary>
        /// Dropping the cached settings forces Get3DSettings to load them from storage again, so
        /// each export sees current values.
        /// </summary>
        protected void Reset()
        {
            this.m_oSettings = null;
        }

        //***THIS IS USED TO EXPORT THE MODEL
        public bool GenerateU3DFile(string fileName, int postprocessing)
        {
            // Steps in order: parse the selection into elements and categories, build the root,
            // view and category nodes, generate one model per element, write the U3D, then
            // optionally build the PDF. A false return means cancel, nothing to export, or a
            // failed step.
            this.Reset();

            ModelItemCollection items = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems;
            // The progress range is the number of selected items plus all their descendants,
            // counted once up front.
            int number = items.DescendantsAndSelf.Count<ModelItem>();
            if (m_oCallback != null )
            {
                ((FormProgress)m_oCallback).Text = Resources.strGeneratingCategories;
                ((FormProgress)m_oCallback).EnableTimer = false;
                m_oCallback.Begin( 0, number);
                // Pumps pending window messages so the progress form repaints and its Cancel
                // button can be pressed during the long walk.
                Application.DoEvents();
            }

            // Shared across the whole recursion as a set of already-collected items, so an item
            // reached twice is exported once.
            ModelItemCollection newItems = new ModelItemCollection();
            m_oNamesList = new Dictionary<string, int>();
            m_oCategories = new Dictionary<string, NavisworksCategory>();
            List<NavisworksElement> elements = new List<NavisworksElement>();
            // False here means the user cancelled inside ParseChildren; the export stops with
            // nothing written.
            bool result=ParseChildren(items, "", ref newItems, ref elements);
            if (result==false)
            {
                return false;
            }

            if (elements == null || elements.Count == 0)
            {
                MessageBox.Show(Resources.strNoU3DObjectsGenerated,
                    Resources.strError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Root group node; categories whose parent name is empty hang directly under it.
            string allCategories = "All";

            U3DFile u3d = new U3DFile();
            U3DBlockGroupNode allNode = new U3DBlockGroupNode(allCategories);
            u3d.NodePalette.Add(allCategories, allNode);

            ThreeDSettings settings = Get3DSettings();

            U3DBlockViewNode view = new U3DBlockViewNode("Default", "camera_navisworks");
            u3d.ViewNodePalette.Add("Default", view);

            // Each category becomes a group node named after it and parented by its parent
            // category's name. When property export is on, the category's own ModelItem properties
            // are attached as metadata.
            foreach (string category in m_oCategories.Keys)
            {
                NavisworksCategory nwCategory = m_oCategories[category];

                U3DBlockGroupNode categoryNode = new U3DBlockGroupNode(nwCategory.Name, nwCategory.ParentName);
                if (settings != null && settings.ExportProperties == true)
                {
                    GenerateMetadata(nwCategory.Item);
                    if ((m_sMetadata != null) && (m_sMetadata.Length != 0))
                    {
                        string xml = m_sMetadata;
                        U3DMetaData metadata = new U3DMetaData(xml);
                        categoryNode.AddMetaData(metadata);
                        // Cleared after use so the same XML is not attached again to the next
                        // model node.
                        m_sMetadata = null;
                    }
                }

                u3d.NodePalette.Add(nwCategory.Name, categoryNode); 

            }

            ((FormProgress)m_oCallback).SetText(Resources.strAllCategoriesGenerated);

            // Adds every element's mesh, material and shader, then recentres the model; false
            // means cancelled.
            result = this.Generate3DObjects(u3d, elements);
            if (result==false)
            {
                return false;
            }

            ((FormProgress)m_oCallback).SetText(Resources.strSavingU3DFile);
            ((FormProgress)m_oCallback).Text = BrandManager.ProductNameShort;
            Application.DoEvents();
            
            u3d.WriteToFile(fileName);

            if (postprocessing == 1)
            {
                ((FormProgress)m_oCallback).Text = "Saving PDF file...";
                Application.DoEvents();

                // Directory and file name without extension; for example out\model.u3d becomes
                // out\model, which is passed on as the PDF output name.
                string OutputPDFFileName = Path.GetDirectoryName(fileName) + "\\" + Path.GetFileNameWithoutExtension(fileName);
                
                // If PDF creation fails, the export returns false and the U3D file is left on
                // disk.
                if (!this.GeneratePDFFromU3D(OutputPDFFileName, fileName))
                    return false;

                // delete the u3d file
                try
                {
                    // The intermediate U3D is removed once the PDF exists; a failed delete is
                    // ignored and the export still succeeds.
                    File.Delete(fileName);
                }
                catch (Exception e)
                {
                }
            }

            return true;
        }

        /// <summary>
        /// Lazily loads settings once per export; callers may still see null if assignment is
        /// skipped, so they check for it.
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

        //***THIS IS USED TO EXPORT THE MODEL
        public bool GeneratePDFFromU3D(string outputPDFFileName, string inputU3DFileName)
        {
            // Builds a new PDF with one page sized from freshly loaded settings. It embeds the U3D
            // file as a 3D annotation covering the whole page, adds views built from the same
            // settings, and saves optimised. Any exception is reported and turned into false.
            try
            {
                // create new document
                DradeZa.Documents pdfDocs = new DradeZa.Documents(false);
                DradeZa.Document pdfDoc = pdfDocs.CreateNewDocument();

                ThreeDSettings settings = new ThreeDSettings();
                settings.Load();

                // add page
                pdfDoc.TransactionStart("*GeneratePDFFromU3D", DradeZa.DocTransRebuildEnum.CosRewrite);

                try
                {
                    pdfDoc.DocCatalog.PageInsert(0, settings.Width, settings.Height, 1, DradeZa.Page.PageStyleEnum.Portrait);

                    DradeZa.Page page = pdfDoc.DocCatalog.Pages[0];

                    if (page != null)
                    {
                        // add 3d
                        DradeZa.Annotations.Annotation3D annot3D = page.AddAnnotation(AnnotationTypeEnu.Annot3D) as DradeZa.Annotations.Annotation3D;
                        if (annot3D != null)
                        {
                            if (!annot3D.SetModelData(inputU3DFileName, new BBRectangleF(0, 0, page.Width, page.Height)))
                                return false;

                            // build 3d views
                            bool addOrbitInfo = ((settings.View3DAddType & View3DAddContentEnum.OrbitInfo) == View3DAddContentEnum.OrbitInfo);
                            // Passed by reference; BuildViews can set it, and the resulting value
                            // is then handed to SetModelViews.
                            bool orthographicProjection = false;
                            List<DradeZa.PDFGraphics3D.View3D> views = Dialog3DAddContent.BuildViews(annot3D, false, settings.View3DAddType, settings.Background.ToGDIColor(),
                                                        settings.Lighting, settings.RenderMode, ref orthographicProjection, null);
                            
                            if (!annot3D.SetModelViews(addOrbitInfo, false, orthographicProjection, views))
                                return false;
                        }

                        page.UnloadAnnotations(true);

                        bool success = pdfDoc.SaveAs(outputPDFFileName, DradeZa.Document.SaveTypeEnum.SaveOptimized, -1);

                        return success;
                    }
                }
                finally
                {
                    pdfDoc.TransactionEnd();
                }
            }
            catch (Exception e)
            {
                DradeZa.Util.PDFUtil.Report.Err(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one object from a COM path: averages the world origins of all its fragments into
        /// a centre, stores that centre as the object's transform, and emits vertices relative to
        /// it. It then picks a name, colour and opacity from the ModelItem at the same index,
        /// falling back to an AutoCAD material colour when the result is white.
        /// </summary>
        protected Navisworks3DObject Create3DObject(InwOaPath3 path, int objectIndex)
        {
            CallbackGeomListener callback = new CallbackGeomListener();
            InwNodeFragsColl fragments = path.Fragments();
            int count = fragments.Count;

            // Move everything to origin.
            BBVector3 move = BBVector3.Zero;
            // Each fragment contributes its local-to-world origin divided by the fragment count.
            // For two fragments at x=0 and x=10, move becomes (5,0,0). With no fragments the loop
            // is skipped and the move stays zero.
            foreach ( InwOaFragment3 fragment in fragments )
            {
                BBMatrix44 fragmentMatrix = GetMatrix(fragment);
                move += BBVector3.TransformCoordinate( BBVector3.Zero, ref fragmentMatrix ) / count;
            }
            BBMatrix44 translation = BBMatrix44.Translation( move );

            Navisworks3DObject nwObject = new Navisworks3DObject();
            nwObject.TransformationMatrix = translation;
            
            // Move the vertecies with the translation so that they are relative to the object center.
            callback.OFfsetTransformationMatrix = translation;

            // Inverse of the centring translation; composing it after each fragment matrix turns
            // world positions into offsets from the centre.
            BBMatrix44 invMatrix = BBMatrix44.Invert(translation);
            foreach ( InwOaFragment3 fragment in fragments )
            {
                // The listener transforms each primitive with this matrix, and all fragments
                // accumulate into its single ActiveMesh, which becomes the object's only mesh.
                callback.ActiveTransformationMatrix = GetMatrix(fragment) * invMatrix;
                fragment.GenerateSimplePrimitives(nwEVertexProperty.eNORMAL, callback);
            }

            nwObject.WorldBoundingBox.Union(callback.ActiveMesh.WorldBoundingBox);
            nwObject.Meshes.Add(callback.ActiveMesh);

            // Name, geometry and colour all come from m_oElements at the path's index, so path
            // order and element order must match.
            nwObject.DisplayName = m_oElements[objectIndex].DisplayName;
            // If the item has no name, take the name from its first descendant
            if (string.IsNullOrEmpty(nwObject.DisplayName) && m_oElements[objectIndex].Descendants != null && m_oElements[objectIndex].Descendants.First != null && !string.IsNullOrEmpty(m_oElements[objectIndex].Descendants.First.DisplayName))
                nwObject.DisplayName = m_oElements[objectIndex].Descendants.First.DisplayName;

            // If the item has no geometry itself, only the first-child chain is followed downward
            // until some descendant has geometry; siblings are not searched.
            ModelGeometry geometry = m_oElements[objectIndex].Geometry;
            if ((ModelGeometry)null == geometry && null != m_oElements[objectIndex].Children)
            {
                ModelItem firstChild = m_oElements[objectIndex].Children.First;
                while (null != firstChild)
                {
                    geometry = firstChild.Geometry;
                    if (null != geometry) break;// found it

                    firstChild = (null != firstChild.Children) ? firstChild.Children.First : null;
                }
            }

            // Get opacity and color from model item.
            if ( geometry != null )
            {
                nwObject.HasGeometry = true;

                // Values above 1 are treated as percent and others as a fraction: 30 gives opacity
                // 0.7, as does 0.3. A transparency of exactly 1 takes the fraction branch and
                // gives 0.
                if ( geometry.ActiveTransparency > 1 )
                    nwObject.Opacity = 1 - (float)(geometry.ActiveTransparency / 100);
                else 
                    nwObject.Opacity = 1 - (float)(geometry.ActiveTransparency);

                // Colour channels are 0 to 1 and are scaled to bytes with truncation, so 0.5
                // becomes 127.
                int r = (int)(255*geometry.ActiveColor.R);
                int g = (int)(255 * geometry.ActiveColor.G);
                int b = (int)(255 * geometry.ActiveColor.B);
                nwObject.ActiveColor = Color.FromArgb(r, g, b);
            }

            // if the color is white for every model item, try read it from the AutoCAD material
            // see http://forums.autodesk.com/t5/Autodesk-Navisworks/API-for-color-from-Navisworks-no-COM/td-p/3986575
            if (nwObject.ActiveColor.R == 255 && nwObject.ActiveColor.G == 255 && nwObject.ActiveColor.B == 255)
                GetACADColor(m_oElements[objectIndex], ref nwObject);

            return nwObject;
        }

        /// <summary>
        /// Reads sixteen entries of the COM transform array, at indices 1 through 16, row by row
        /// into M11 to M44.
        /// </summary>
        private static BBMatrix44 GetMatrix(InwOaFragment3 frag)
        {
            InwLTransform3f trans = frag.GetLocalToWorldMatrix();
            Array matrix = (Array)trans.Matrix;

            return new BBMatrix44
            {
                M11 = (double)matrix.GetValue(1),
                M12 = (double)matrix.GetValue(2),
                M13 = (double)matrix.GetValue(3),
                M14 = (double)matrix.GetValue(4),

                M21 = (double)matrix.GetValue(5),
                M22 = (double)matrix.GetValue(6),
                M23 = (double)matrix.GetValue(7),
                M24 = (double)matrix.GetValue(8),

                M31 = (double)matrix.GetValue(9),
                M32 = (double)matrix.GetValue(10),
                M33 = (double)matrix.GetValue(11),
                M34 = (double)matrix.GetValue(12),

                M41 = (double)matrix.GetValue(13),
                M42 = (double)matrix.GetValue(14),
                M43 = (double)matrix.GetValue(15),
                M44 = (double)matrix.GetValue(16)
            };
        }

        /// <summary>
        /// Looks in the "LcOaProteinMaterialAttribute" property category. The first property whose
        /// text matches the R/G/B/A pattern sets the colour and opacity. Then the first property
        /// whose name contains "_reflectance" and whose text matches "Double:" overrides the
        /// opacity. If the category is missing, the object is left unchanged.
        /// </summary>
        protected void GetACADColor(ModelItem modelItem, ref Navisworks3DObject nwObject)
        {
            // Read the color from the AutoCAD material
            PropertyCategory propCategory = modelItem.PropertyCategories.FindCategoryByName("LcOaProteinMaterialAttribute");
            if (propCategory != null)
            {
                // the diffuse color
                foreach (var dataProperty in propCategory.Properties)
                {
                    string dataString = dataProperty.ToString();
                    // Captures each channel as digits, commas and periods; a property whose text
                    // contains "R:0.5, G:0.25, B:1, A:1" yields colour (127, 63, 255) and opacity
                    // 1.
                    Regex regEx = new Regex("R:(?<red>([0-9,.]+)), G:(?<green>([0-9,.]+)), B:(?<blue>([0-9,.]+)), A:(?<alpha>([0-9,.]+))");
                    Match match = regEx.Match(dataString);
                    if (match.Success)
                    {
                        Group redGroup = match.Groups["red"];
                        Group greenGroup = match.Groups["green"];
                        Group blueGroup = match.Groups["blue"];
                        Group alphaGroup = match.Groups["alpha"];

                        float red = 1, green = 1, blue = 1;
                        // float.TryParse writes 0 to its output when parsing fails, so an
                        // unparsable channel ends up 0 rather than the initial 1. Parsing uses the
                        // current culture.
                        float.TryParse(redGroup.Value, out red);
                        float.TryParse(greenGroup.Value, out green);
                        float.TryParse(blueGroup.Value, out blue);
                        float alpha = 1;
                        float.TryParse(alphaGroup.Value, out alpha);

                        nwObject.HasGeometry = true;
                        nwObject.Opacity = alpha;
                        nwObject.ActiveColor = Color.FromArgb((int)(255 * red), (int)(255 * green), (int)(255 * blue));

                        break;
                    }
                }

                // the opacity comes from the reflectance
                foreach (var dataProperty in propCategory.Properties)
                {
                    if (dataProperty.Name.Contains("_reflectance"))
                    {
                        string dataString = dataProperty.ToString();
                        Regex regEx = new Regex("Double:(?<double>([0-9,.]+))");
                        Match match = regEx.Match(dataString);
                        if (match.Success)
                        {
                            Group relfectance = match.Groups["double"];
                            float alpha = 1;
                            float.TryParse(relfectance.Value, out alpha);
                            nwObject.Opacity = alpha;
                            nwObject.HasGeometry = true;

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the escaped name the first time it is seen. Each later request gets a numbered
        /// suffix: "Wall", then "Wall - 2", then "Wall - 3". The counter persists for the whole
        /// export, shared by categories and objects.
        /// </summary>
        public string GetName(string name)
        {
            name = EscapeXMLEntities(name);
            if (m_oNamesList.ContainsKey(name))
            {
                m_oNamesList[name]++;
                string reName = name + " - " + m_oNamesList[name];
                return reName;
            }
            m_oNamesList.Add(name, 1);
            return name;
        }

        /// <summary>
        /// Writes one item element; XmlWriter escapes the attribute text, and EscapeXMLEntities may
        /// additionally strip non-ASCII characters.
        /// </summary>
        protected void AddNewItem(XmlWriter xw, string definition, string value)
        {
            xw.WriteStartElement("item");
            xw.WriteAttributeString("name", EscapeXMLEntities(definition));
            xw.WriteAttributeString("value", EscapeXMLEntities(value));
            xw.WriteEndElement();
        }

        /// <summary>
        /// Serialises all property categories of the item into a fragment shaped as a namespace
        /// element holding item elements. Each category gets a header item with an empty value,
        /// then one item per property. An empty item separates consecutive categories. A property
        /// whose value throws is skipped silently.
        /// </summary>
        protected void GenerateMetadata(ModelItem modelItem)
        {
            m_sMetadata = null;
            using (StringWriter stringWriter = new StringWriter())
            {
                int iCount = 0;
                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                // No XML declaration, so the result is a bare fragment that U3DMetaData receives
                // as is.
                xmlSettings.OmitXmlDeclaration = true;

                using (XmlWriter xw = XmlWriter.Create(stringWriter, xmlSettings))
                {
                    xw.WriteStartElement("namespace");
                    xw.WriteAttributeString("name", "Mirilix Navisworks PDF Plugin");

                    foreach (PropertyCategory pc in modelItem.PropertyCategories)
                    {
                        if (pc != null)
                        {
                            string definition = string.Empty;
                            string value = string.Empty;
                            int valueCount = 0;
                            if (iCount > 0)
                            {
                                definition = string.Empty;
                                value = string.Empty;
                                this.AddNewItem(xw, definition, value);
                            }

                            definition = pc.DisplayName;
                            value = string.Empty;
                            this.AddNewItem(xw, definition, value);

                            foreach (DataProperty dp in pc.Properties)
                            {
                                if (dp != null)
                                {
                                    definition = dp.DisplayName;
                                    try
                                    {
                                        string DataTypeString = dp.Value.DataType.ToString();
                                        // Strips the data-type prefix from the value's text: if
                                        // the type prints as "DisplayString" and the value as
                                        // "DisplayString:Concrete", the stored value is
                                        // "Concrete".
                                        value = dp.Value.ToString().Replace(DataTypeString + ":", "");
                                        this.AddNewItem(xw, definition, value);
                                        valueCount++;
                                    }
                                    catch { }
                                }
                            }
                            ++iCount;
                        }
                    }
                    xw.WriteEndElement();
                }

                // With no non-null categories the result is an empty string, which consumers treat
                // the same as no metadata.
                if (iCount == 0)
                    m_sMetadata = string.Empty;
                else
                    m_sMetadata = stringWriter.ToString();
            }
        }

        /// <summary>
        /// Despite the name, this only removes every character outside the 0 to 127 range, and only
        /// when the RemoveCharacters setting is on; "Café" becomes "Caf". Otherwise the input is
        /// returned unchanged.
        /// </summary>
        protected string EscapeXMLEntities(string inputString)
        {
            ThreeDSettings settings = this.Get3DSettings();
            if (settings == null || settings.RemoveCharacters == false)
                return inputString;

            inputString = Regex.Replace(inputString, "[^\\u0000-\\u007F]", "");

            return inputString;
        }

        /// <summary>
        /// Turns one object into a model node, a CLOD mesh resource and a shading modifier, reusing
        /// a material and shader when the colour and opacity were seen before. Objects with no
        /// vertices add nothing and do not advance m_iObjCount.
        /// </summary>
        public void Insert3DObject(Navisworks3DObject obj, U3DFile u3d, string parentName)
        {
            if (obj == null)
                return;

            if (parentName != null)
                parentName = EscapeXMLEntities(parentName);

            // Get faces for mesh
            List<U3DBaseFace> faceList = new List<U3DBaseFace>();
            // Running vertex offset: mesh triangles index their own vertices, so each later mesh's
            // indices are shifted past the vertices already appended. If the first mesh has 4
            // vertices, index 0 of the second mesh becomes 4.
            uint offset = 0;
            List<BBVector3> vertices = new List<BBVector3>();

            // Add all meshes
            foreach (Mesh mesh in obj.Meshes)
            {
                vertices.AddRange(mesh.Vertices);

                // Add faces in the mesh
                int triangleCount = mesh.Triangles.Count();
                for (int i = 0; i < triangleCount; i++)
                {
                    MeshTriangle triangle = mesh.Triangles[i];
                    U3DBaseCornerInfo[] corners = new U3DBaseCornerInfo[3];

                    corners[0] = new U3DBaseCornerInfo();
                    corners[0].PositionIndex = (uint)triangle.C1Index + offset;
                    corners[0].NormalIndex = 0; // no normals 
                    corners[0].TextureCoordIndex = new uint[] { }; // no texture coords

                    corners[1] = new U3DBaseCornerInfo();
                    corners[1].PositionIndex = (uint)triangle.C2Index + offset;
                    corners[1].NormalIndex = 0; // no normals 
                    corners[1].TextureCoordIndex = new uint[] { }; // no texture coords

                    corners[2] = new U3DBaseCornerInfo();
                    corners[2].PositionIndex = (uint)triangle.C3Index + offset;
                    corners[2].NormalIndex = 0; // no normals 
                    corners[2].TextureCoordIndex = new uint[] { }; // no texture coords

                    // All faces use shading index 0, the single shading description added to the
                    // mesh below.
                    U3DBaseFace face = new U3DBaseFace(0, corners);

                    faceList.Add(face);
                }

                offset += (uint)(mesh.Vertices.Count);
            }

            // Create EPRC model
            if (vertices.Count > 0)
            {
                // Fallback name when the object has none; named objects go through GetName so node
                // names stay unique.
                string name = "object" + m_iObjCount;
	            if (obj.DisplayName != null && obj.DisplayName.Length > 0)
                {

                    name = GetName(obj.DisplayName);
                }

                string objectName = name;
                // Node name and mesh resource name are the same string; the CLOD mesh is
                // registered under it so the node can resolve its geometry.
                U3DBlockModelNode modelNode = new U3DBlockModelNode(objectName, name);
                // The parent link carries the object's centring translation, which
                // Generate3DObjects later shifts again to recentre the whole model.
                U3DParentNode parent = new U3DParentNode(parentName, obj.TransformationMatrix);

                if (m_sMetadata != null && m_sMetadata.Length != 0)
	            {
                    String xml = m_sMetadata;
                    U3DMetaData metadata = new U3DMetaData(xml);
                    modelNode.AddMetaData(metadata);
                    m_sMetadata = null;
	            }

                modelNode.SetParentNode(parent);
                u3d.NodePalette.Add(objectName, modelNode);

                U3DBlockMaterialResource material = U3DBlockMaterialResource.GetDefault(null);
                material.SetName("material_" + m_iObjCount);
                // Objects without found geometry or material colour get a fixed blue-green diffuse
                // and keep the default opacity.
                if (!obj.HasGeometry)
                {
                    material.DiffuseColor = new BBColor4(0.01f, 0.5f, 0.7f); //there is no face color, so default assigned to model
                }
                else
                {
                    float red = (float)obj.ActiveColor.R / 255;
                    float green = (float)obj.ActiveColor.G / 255;
                    float blue = (float)obj.ActiveColor.B / 255;
                    material.DiffuseColor = new BBColor4(red, green, blue); //faces contain color, so assign here
                    material.Opacity = obj.Opacity;
                }

                int textureIndex = 0;

                // Cache key from the diffuse channels and opacity, for example "0.5-0.5-0.5-1";
                // equal keys share one material and shader.
                string matterialDescription = material.DiffuseColor.Red + "-" + material.DiffuseColor.Green + "-" + material.DiffuseColor.Blue + "-" + material.Opacity;
                if (!m_oMatterialDescription.ContainsKey(matterialDescription))
                {
                    // The index is the palette count minus one, taken before the new material is
                    // added. With n entries already present, this material's shader becomes
                    // "shader_" followed by n-1.
                    textureIndex = u3d.MaterialResourcePalette.Count - 1;
                    m_oMatterialDescription.Add(matterialDescription, textureIndex);
                    u3d.MaterialResourcePalette.Add(material.Name, material);

                    // One shader per distinct material, named by the index so later objects with
                    // the same key can reference it by name alone.
                    U3DBlockLitTextureShader shader = U3DBlockLitTextureShader.GetDefault(null);
                    shader.SetName("shader_" + textureIndex);
                    shader.SetMaterialName(material.Name);
                    u3d.LitTextureShaderResourcePalette.Add(shader.Name, shader);
                }
                else
                {
                    textureIndex = m_oMatterialDescription[matterialDescription];
                }

                // The modifier is named per object but points at the shared shader by name.
                U3DBlockShadingModifier shadingModifier = new U3DBlockShadingModifier("shaderModifier_" + m_iObjCount, "shader_" + textureIndex);
                modelNode.ShadingModifier = shadingModifier;

                U3DBlockCLODMesh mesh3D = (U3DBlockCLODMesh)U3DBlockCLODMesh.GetDefault(null);
                mesh3D.SetName(name);

                U3DShadingDescription desc = new U3DShadingDescription();
                // Shading ID is the cached index plus one.
                desc.OriginalShadingID = (uint)(textureIndex + 1);
                mesh3D.AddShadingDescription(desc);
                // Geometry carries positions and faces only: normals, vertex colours and texture
                // coordinates are empty.
                mesh3D.CLODMeshBaseContinuation = new U3DBlockCLODMeshContinuation(mesh3D, objectName, vertices.ToArray(), null, faceList.ToArray(), new BBColor4[] { }, new BBColor4[] { }, new U3DTextureCoord[] { });
                u3d.ModelResourcePalette.Add(objectName, mesh3D);

                m_iObjCount++;
            }
        }

        /// <summary>
        /// Pairs each COM selection path with the element at the same position, creates and inserts
        /// its object, and tracks the union of world bounding boxes. Finally it translates every
        /// model node's parent matrix so that box's centre moves to the origin. Returns false only
        /// when the user cancels.
        /// </summary>
        protected bool Generate3DObjects(U3DFile u3d, List<NavisworksElement> elements)
        {
            int iCount = 0;
            int iTotal = elements.Count;
            if (m_oCallback != null)
            {
                ((FormProgress)m_oCallback).Text = Resources.strGeneratingU3DObjects;
                ((FormProgress)m_oCallback).EnableTimer = false;
                m_oCallback.Begin( 0, iTotal);
                Application.DoEvents();
            }

            m_iObjCount = 0;
            // Material cache is per export, so shader indices match the palette being filled for
            // this file.
            m_oMatterialDescription = new Dictionary<string, int>();

            ModelItemCollection items = new ModelItemCollection();
            foreach (var element in elements)
            {
                items.Add(element.Item);
            }
            m_oElements = items;
            // The COM selection is built from the collected items; its paths are read back in
            // order and matched to elements by index i.
            InwOpSelection selection = ComApiBridge.ToInwOpSelection(items);

            ThreeDSettings settings = this.Get3DSettings();

            string s_Progress;
            // Starts inverted, minimum at the largest value and maximum at the smallest, so the
            // first union replaces it with a real box.
            BBBoundingBox bbox = new BBBoundingBox(BBVector3.MaxValue, BBVector3.MinValue);
            int i = 0;

            //***THIS IS USED TO EXPORT THE MODEL
            foreach (InwOaPath3 path in selection.Paths())
            {
                // Forces a collection every 1000 elements. iCount only advances inside the
                // callback branch, so without a progress form this never fires.
                if (iCount > 0 && iCount % 1000 == 0)
                    System.GC.Collect();

                if (m_oCallback != null)
                {
                    // Cancel is read from the progress form's DialogResult, which DoEvents lets
                    // the user change mid-loop.
                    if (((Form)m_oCallback).DialogResult == DialogResult.Cancel)
                    {
                        ((FormProgress)m_oCallback).Result = ProgressResultEnum.Cancel;
                        return false;
                    }
                    s_Progress = string.Format(Resources.StrProcessingElement, ++iCount, iTotal, m_iObjCount);
                    m_oCallback.SetText(s_Progress);
                    m_oCallback.StepTo(iCount);
                    Application.DoEvents();
                }

                string parentName = elements[i].ParentName;
                if (settings != null && settings.ExportProperties == true)
                {
                    ModelItem item = elements[i].Item;
                    
                    // Leaves XML in m_sMetadata, which Insert3DObject attaches to the node and
                    // clears.
                    GenerateMetadata(item);
                }

                Navisworks3DObject nwObject = Create3DObject(path, i++);
                Insert3DObject(nwObject, u3d, parentName);
                
                bbox.Union(nwObject.WorldBoundingBox);
            }

            // Negated centre of all objects; for a box from (0,0,0) to (10,20,0) the centre is
            // (5,10,0) and every model is moved by (-5,-10,0).
            BBMatrix44 translation = BBMatrix44.Translation(-bbox.Center);

            // Only model nodes are moved; the translation is multiplied after each parent matrix,
            // so it applies on top of the object's own centring.
            foreach (U3DBlockNode node in u3d.NodePalette.Values)
            {
                if (node is U3DBlockModelNode)
                    foreach (U3DParentNode parent in node.ParentNodes)
                        parent.Matrix = parent.Matrix * translation;
            }

            return true;
        }

        /// <summary>
        /// Recursively flattens the item tree into elements, each tagged with its category's name.
        /// Face and face-set leaves with geometry are taken as is. Other leaves are taken as
        /// themselves, or as their parent when unnamed. A branch is split into a category only if
        /// some child is a single-instance item lacking geometry or carrying a name; otherwise the
        /// whole branch is one element. Returns false on cancel.
        /// </summary>
        protected bool ParseChildren(ModelItemCollection items, string categoryParent, ref ModelItemCollection newItems, ref List<NavisworksElement> elements)
        {
            if (null == items)
            {
                return true;
            }
      

//***THIS IS USED TO EXPORT THE MODEL
            foreach (ModelItem item in items)
            {
                if (item.Children == null || item.Children.First == null)
                {
                    // Has no children
                    if ((item.ClassName.ToLower() == "face" || item.ClassName.ToLower() == "face set") && item.Geometry != null)
                    {
                        NavisworksElement element = new NavisworksElement();
                        element.ParentName = categoryParent;
                        element.Item = item;
                        elements.Add(element);
                    }
                    else
                    {
                        // An unnamed leaf is replaced by its parent, so several unnamed siblings
                        // collapse into one element for that parent. Leaves that stay unnamed are
                        // dropped.
                        ModelItem nwElementItem = item;
                        if (string.IsNullOrEmpty(nwElementItem.DisplayName) && nwElementItem.Parent != null)
                            nwElementItem = nwElementItem.Parent;

                        if (!string.IsNullOrEmpty(nwElementItem.DisplayName))
                        {
                            int count = newItems.Count;

                            // The element is recorded only when Add grew the collection, so an
                            // item collected earlier is not recorded again.
                            newItems.Add(nwElementItem);
                            if (count != newItems.Count)
                            {
                                NavisworksElement element = new NavisworksElement();
                                element.ParentName = categoryParent;
                                element.Item = nwElementItem;
                                elements.Add(element);
                            }
                        }
                    }
                }
                else
                {
                    // Has children

                    // Check if there is any single-instance child without geometry or with a display name
                    bool hasChildElement = false;
                    // Child count decides below whether an unnamed item gets its own category.
                    int childCount = item.Children.Count<ModelItem>();

                    foreach (var childItem in item.Children)
                    {
                        // Candidate children lack geometry, or have geometry and a display name;
                        // only these can make the item a category.
                        if (childItem.Geometry == null || (childItem.Geometry != null && !string.IsNullOrEmpty(childItem.DisplayName)))
                        {
                            int instanceCount = 0;

                            // Counting stops at two, since only "exactly one instance" matters.
                            foreach (var inst in childItem.Instances)
                            {
                                instanceCount++;
                                if (instanceCount > 1) break;
                            }

                            if (instanceCount == 1)
                            {
                                hasChildElement = true;
                                break;
                            }
                        }
                    }

                    // With no qualifying child, the whole item becomes a single element, and its
                    // meshes are gathered from its fragments later.
                    if (!hasChildElement)
                    {
                        // There were no children geometry elements so we'll consider whold item a leaf
                        int count = newItems.Count;
                        newItems.Add(item);
                        if (count != newItems.Count)
                        {
                            NavisworksElement element = new NavisworksElement();
                            element.ParentName = categoryParent;
                            element.Item = item;
                            elements.Add(element);
                        }
                    }
                    else
                    {
                        string name = item.DisplayName;
                        // An unnamed item with exactly one child adds no level and passes its
                        // parent's category name down. Any other item gets a unique category name,
                        // so an unnamed item with several children becomes "" and then " - 2".
                        if (string.IsNullOrEmpty(name) && childCount == 1)
                        {
                            name = categoryParent;
                        }
                        else
                        {
                            name = GetName(name);

                            // Create new 3d category for current item
                            if (!m_oCategories.ContainsKey(name))
                            {
                                NavisworksCategory category = new NavisworksCategory(name, categoryParent);
                                category.Item = item;
                                m_oCategories.Add(name, category);
                            }
                        }

                        if (m_oCallback != null)
                        {
                            if (((Form)m_oCallback).DialogResult == DialogResult.Cancel)
                            {
                                ((FormProgress)m_oCallback).Result = ProgressResultEnum.Cancel;
                                // Cancelling here stops the walk at once; each recursive level
                                // returns false up to GenerateU3DFile.
                                return false;
                            }
                            string s_Progress = string.Format(Resources.StrProcessingSingleElement, name);
                            m_oCallback.SetText(s_Progress);
                            Application.DoEvents();
                        }
                        
                        // Children are copied into a fresh collection so the recursion gets the
                        // same kind of input as the top-level call.
                        ModelItemCollection childItems = new ModelItemCollection();
                        foreach (ModelItem childItem in item.Children)
                            childItems.Add(childItem);

                        bool success = this.ParseChildren(childItems, name, ref newItems, ref elements);
                        if (success == false)
                            return false;
                    }
                }
            }

            return true;
        }
    }
}
