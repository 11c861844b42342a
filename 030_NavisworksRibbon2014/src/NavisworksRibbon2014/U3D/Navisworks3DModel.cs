/*
 * Exports the current Navisworks selection to a U3D file and, when asked, to a PDF with a 3D
 * annotation that embeds that file. GenerateU3DFileStub runs the export on the progress form's
 * thread. GenerateU3DFile then walks the selection with ParseChildren into categories and leaf
 * elements, adds one group node per category, and hands the elements to Generate3DObjects.
 * Generate3DObjects builds each path's mesh and lines through Create3DObject and Insert3DObject.
 * Names, material keys, categories, the element collection and the pending metadata string are
 * instance fields shared by these steps, so the steps must run in this order within one export.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NavisworksRibbon2014.U3D
{
    public class Navisworks3DModel
    {
        /// <summary>
        /// Counts how often each escaped name has been handed out by GetName, so repeated names get
        /// a numeric suffix; categories and objects share this one list.
        /// </summary>
        protected Dictionary<string, int> m_oNamesList = new Dictionary<string, int>();
        public Mirilix.Core.Logger.ILogger Logger;
        /// <summary>
        /// Maps a "red-green-blue-opacity" key to the shader index already made for it, so objects
        /// with the same colour and opacity share one material and shader.
        /// </summary>
        protected Dictionary<string, int> m_oMatterialDescription = new Dictionary<string, int>();
        /// <summary>
        /// Categories found by ParseChildren, keyed by their unique name; each becomes a group node
        /// that objects name as their parent.
        /// </summary>
        protected Dictionary<string, NavisworksCategory> m_oCategories = new Dictionary<string, NavisworksCategory>();
        /// <summary>
        /// Set by Generate3DObjects to the elements in the same order as its element list, so
        /// Create3DObject can look up the model item at the same index as the path it is given.
        /// </summary>
        protected Autodesk.Navisworks.Api.ModelItemCollection m_oElements;

        /// <summary>
        /// The progress form cast to its callback interface; when null, all progress, cancel checks
        /// and DoEvents calls that depend on it are skipped.
        /// </summary>
        private Mirilix.Core.Utilities.GUI.IProgressCallback m_oCallback;
        /// <summary>
        /// Export stops when free physical memory drops below 209715200 bytes, which is 200 MiB.
        /// </summary>
        private const ulong MIN_AVAILABLE_PHYSICAL_MEMORY = 209715200;

        /// <summary>
        /// Stores the generate U3D file delegates. Is not possible insert invoke statement directly in Navisworks3DModel class,
        /// so using that variable we can work with it.
        /// </summary>
        internal delegate bool GenerateU3DDelegate(string outputFileName, int postprocessing);

        /// <summary>
        /// Set to true only by IsAvailablePhysicalMemoryEnough, so a caller can tell a low-memory
        /// stop apart from the other false results of GenerateU3DFile.
        /// </summary>
        public bool NotEnoughPhysicalMemoryToFinishExport
        {
            get;
            set;
        }

        public Navisworks3DModel()
        {
            // Subscribing GenerateU3DFile here is what lets GenerateU3DFileStub pass the event
            // delegate to Control.Invoke and have the export run.
            this.GenerateU3DEvent += new GenerateU3DDelegate(GenerateU3DFile);
        }

        /// <summary>
        /// Stores the event raised when generate U3DFile.
        /// </summary>
        internal event GenerateU3DDelegate GenerateU3DEvent;

        public bool GenerateU3DFileStub(string fileName, int postprocessing, System.Windows.Forms.Form pCallback)
        {
            // The double cast compiles for any form but throws at run time if the form does not
            // implement the progress callback interface.
            this.m_oCallback = (Mirilix.Core.Utilities.GUI.IProgressCallback)(object)pCallback;

            // Control.Invoke runs the delegate on the thread that owns the form's handle and
            // returns its result boxed, hence the unboxing cast to bool.
            return (bool)pCallback.Invoke(this.GenerateU3DEvent, fileName, postprocessing);
        }

        protected NavisworksRibbon2014.Settings.ThreeDSettings m_oSettings;

        /// <summary>
        /// Dropping the cached settings makes the next Get3DSettings call load them again, so each
        /// export sees the current saved settings.
        /// </summary>
        protected void Reset()
        {
            this.m_oSettings = null;
        }

        /// <summary>
        /// m_iObjCount counts mesh nodes added and supplies the fallback "objectN" names and
        /// material names; m_iLineCount does the same for "lineN" line sets.
        /// </summary>
        protected int m_iObjCount, m_iLineCount, cnt;
        /// <summary>
        /// Pending metadata XML: GenerateMetadata fills it, and the next node built in this class
        /// attaches it and sets it back to null.
        /// </summary>
        protected string m_sMetadata;

        /// <summary>
        /// Runs the export in fixed phases: collect the elements, create category group nodes,
        /// create the geometry, then write the file. Category names must exist before the geometry
        /// is added, because objects refer to them as parent names. Returns false on cancel, on an
        /// empty result, on low memory or when the PDF is not made.
        /// </summary>
        public bool GenerateU3DFile(string fileName, int postprocessing)
        {
            // Resets the settings cache so the settings fetched a few lines below are freshly
            // loaded.
            this.Reset();

            var oItems = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems;
            // The total number of items and their descendants becomes the range of the progress
            // bar for the category phase.
            int iItemsCount = oItems.DescendantsAndSelf.Count();

            var allItems = new Autodesk.Navisworks.Api.ModelItemCollection();

            if (this.m_oCallback != null)
            {
                (this.m_oCallback as Mirilix.Windows.Utilities.UI.FormProgress).Text = NavisworksRibbon.Properties.Resources.strGeneratingCategories;
                (this.m_oCallback as Mirilix.Windows.Utilities.UI.FormProgress).EnableTimer = false;
                // Begin is called again with a new range by Generate3DObjects, so this range only
                // covers the parsing phase.
                this.m_oCallback.Begin(0, iItemsCount);
                // DoEvents lets the progress form repaint and register a cancel click while the
                // export runs on the UI thread.
                System.Windows.Forms.Application.DoEvents();
            }

            var oSettings = this.Get3DSettings();

            // Fresh name counts and categories each run, so names from a previous export do not
            // add suffixes to this one.
            this.m_oNamesList = new Dictionary<string, int>();
            this.m_oCategories = new Dictionary<string, NavisworksCategory>();
            List<NavisworksElement> elements = new List<NavisworksElement>();

            // A false result here means the user cancelled during parsing; the progress form's
            // Result has already been set.
            if (!this.ParseChildren(oItems, string.Empty, oSettings.ExcludeATTDEF, ref allItems, ref elements))
            {
                return false;
            }

            // An empty element list, for example a selection with nothing that ParseChildren
            // keeps, is reported to the user and ends the export.
            if (elements == null || elements.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(NavisworksRibbon.Properties.Resources.strNoU3DObjectsGenerated, NavisworksRibbon.Properties.Resources.strError, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }

            // Root group node of the scene; the key "All" is added to the node palette before any
            // category.
            string strAllFolderID = "All";

            var u3DFile = new Mirilix.Core.NORTEVEX.U3D.U3DFile(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory());

            var allFolder = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockGroupNode(strAllFolderID);
            u3DFile.NodePalette.Add(strAllFolderID, allFolder);

            // A single default view is registered under "Default".
            var view = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockViewNode("Default", "camera_navisworks");
            u3DFile.ViewNodePalette.Add("Default", view);

            // Every category becomes a group node whose parent is the name of the category above
            // it, or an empty string for top-level ones, so these nodes must exist before objects
            // refer to them.
            foreach (var c in this.m_oCategories.Keys)
            {
                var cat = this.m_oCategories[c];

                var l = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockGroupNode(cat.Name, cat.ParentName);

                // Category metadata is only built when property export is on; an empty result
                // leaves the group node without metadata.
                if (oSettings != null && oSettings.ExportProperties)
                {
                    this.GenerateMetadata(cat.Item);
                    if (!string.IsNullOrEmpty(this.m_sMetadata))
                    {
                        Mirilix.Core.NORTEVEX.U3D.U3DMetaData metaData = new Mirilix.Core.NORTEVEX.U3D.U3DMetaData(this.m_sMetadata);

                        l.AddMetaData(metaData);

                        this.m_sMetadata = null;
                    }
                }

                u3DFile.NodePalette.Add(cat.Name, l);
            }

            if (this.m_oCallback != null)
            {
                (this.m_oCallback as Mirilix.Windows.Utilities.UI.FormProgress).SetText(NavisworksRibbon.Properties.Resources.strAllCategoriesGenerated);
            }
            
            // False here means cancel or low memory; in both cases no file is written.
            if (!this.Generate3DObjects(u3DFile, elements))
            {
                return false;
            }

            if (this.m_oCallback != null)
            {
                (this.m_oCallback as Mirilix.Windows.Utilities.UI.FormProgress).SetText(NavisworksRibbon.Properties.Resources.strSavingU3DFile);
                (this.m_oCallback as Mirilix.Windows.Utilities.UI.FormProgress).Text = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductNameShort;
            }
            System.Windows.Forms.Application.DoEvents();

            // The U3D file is written before any PDF step, because GeneratePDFFromU3D reads the
            // model back from this path.
            u3DFile.WriteToFile(fileName);

            // A postprocessing value of 1 turns the U3D into a PDF and then removes the U3D; any
            // other value leaves only the U3D file.
            if (postprocessing == 1)
            {
                if (this.m_oCallback != null)
                {
                    (this.m_oCallback as Mirilix.Windows.Utilities.UI.FormProgress).Text = "Saving PDF file...";
                }
                System.Windows.Forms.Application.DoEvents();

                // The PDF path keeps the U3D file's folder and base name; for example
                // "C:\out\model.u3d" gives "C:\out\model".
                string outputPDFFileName = System.IO.Path.GetDirectoryName(fileName) + "\\" + System.IO.Path.GetFileNameWithoutExtension(fileName);

                // If the PDF cannot be made, the method returns false and the U3D file is kept on
                // disk.
                if (!this.GeneratePDFFromU3D(outputPDFFileName, fileName))
                {
                    return false;
                }

                // A failure to delete the intermediate U3D file is ignored, so the export still
                // reports success.
                try
                {
                    System.IO.File.Delete(fileName);
                }
                catch (Exception)
                {
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the settings on first use and returns the same instance until Reset clears it.
        /// </summary>
        protected NavisworksRibbon2014.Settings.ThreeDSettings Get3DSettings()
        {
            if (this.m_oSettings == null)
            {
                this.m_oSettings = new NavisworksRibbon2014.Settings.ThreeDSettings();
                this.m_oSettings.Load();
            }

            return this.m_oSettings;
        }

        /// <summary>
        /// Builds a one-page PDF with a 3D annotation that fills the page, then adds the views
        /// chosen in the settings. Any exception is reported and gives false.
        /// </summary>
        public bool GeneratePDFFromU3D(string outputPDFFileName, string inputU3DFileName)
        {
            try
            {
                // A new document is built in memory and saved only at the end through SaveAs.
                var doc = new DradeZa.Documents().CreateNewDocument();

                // These settings are loaded separately from the cached ones held in m_oSettings.
                var oParam = new NavisworksRibbon2014.Settings.ThreeDSettings();
                oParam.Load();

                // The transaction is always ended in the finally block below, including on the
                // early false returns.
                doc.TransactionStart("*GeneratePDFFromU3D", DradeZa.DocTransRebuildEnum.none, null);

                try
                {
                    // One blank page is inserted at index 0 with the width and height taken from
                    // the 3D settings.
                    doc.Pages.Insert(0, oParam.Width, oParam.Height, 1, DradeZa.Page.PageStyleEnum.Blank, null, DradeZa.PDFTypes.ImageTypeEnum.None);

                    var firstPage = doc.DocCatalog.Pages[0];
                    if (firstPage != null)
                    {
                        var a3d = firstPage.Annotations.Add(DradeZa.Annotations.AnnotationTypeEnu.Annot3D, null) as DradeZa.Annotations.Annotation3D;
                        if (a3d != null)
                        {
                            // The U3D stream stays open only while the model data is set, and the
                            // model fills a rectangle from (0, 0) to the page's width and height.
                            using (var stream = System.IO.File.OpenRead(inputU3DFileName))
                            {
                                if (!a3d.SetModelData(stream, new Mirilix.Core.Graphics.BBRectangleF(0, 0, firstPage.Width, firstPage.Height)))
                                {
                                    return false;
                                }
                            }

                            // True when View3DAddType includes the Replace_Views flag; this is
                            // passed to SetModelViews as its first argument.
                            bool addEmptyView = (oParam.View3DAddType & DradeZa.PDFGraphics3D.View3DAddType.Replace_Views) == DradeZa.PDFGraphics3D.View3DAddType.Replace_Views;
                            bool hasTooManyViews;
                            // The view list is built from the view mode, background, lighting and
                            // render mode in the settings; hasTooManyViews is filled by the
                            // builder and passed on.
                            var views = DradeZa.PDFGraphics3DWin.ViewListBuilder.BuildViews(a3d, false, oParam.View3DAddType, oParam.Background, oParam.Lighting, oParam.RenderMode, out hasTooManyViews);

                            if (!a3d.SetModelViews(addEmptyView, false, hasTooManyViews, views))
                            {
                                return false;
                            }
                        }

                        // Annotations are unloaded before saving; the return value of SaveAs
                        // becomes the method's result.
                        firstPage.Annotations.Unload();

                        return doc.SaveAs(outputPDFFileName, DradeZa.Document.SaveTypeEnum.Publish, -1);
                    }
                }
                finally
                {
                    doc.TransactionEnd();
                }
            }
            catch (Exception e)
            {
                // Any exception, from reading the file to saving, is reported through the PDF
                // utility and turns into false.
                DradeZa.Util.PDFUtil.Report.Err(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one object from a path: it finds a pivot, turns the fragments into a mesh and
        /// lines relative to that pivot, and then takes the name, opacity and colour from the model
        /// item at objectIndex in m_oElements.
        /// </summary>
        protected Navisworks3DObject Create3DObject(Autodesk.Navisworks.Api.Interop.ComApi.InwOaPath3 path, int objectIndex)
        {
            // The listener collects the primitives that each fragment emits into ActiveMesh and
            // Lines.
            CallbackGeomListener callback = new CallbackGeomListener();
            Autodesk.Navisworks.Api.Interop.ComApi.InwNodeFragsColl fragments = path.Fragments();

            // This local hides the field of the same name; it holds the fragment count used to
            // average the pivot.
            int cnt = fragments.Count;
            Mirilix.Core.NORTEVEX.BBVector3 pivotPoint = Mirilix.Core.NORTEVEX.BBVector3.Zero;
            // The pivot is the mean of the fragments' world origins; for example, origins at
            // (0,0,0) and (10,0,0) give a pivot of (5,0,0).
            foreach (Autodesk.Navisworks.Api.Interop.ComApi.InwOaFragment3 frag in fragments)
            {
                Mirilix.Core.NORTEVEX.BBMatrix44 matrix = GetMatrix(frag);
                pivotPoint += Mirilix.Core.NORTEVEX.BBVector3.TransformCoordinate(Mirilix.Core.NORTEVEX.BBVector3.Zero, ref matrix) / cnt;

            }

            // The object's own matrix is a translation to the pivot, so its vertices can be stored
            // close to zero.
            Mirilix.Core.NORTEVEX.BBMatrix44 offsetMatrix = Mirilix.Core.NORTEVEX.BBMatrix44.Translation(pivotPoint);

            Navisworks3DObject object3D = new Navisworks3DObject();
            object3D.TransformationMatrix = offsetMatrix;

            callback.OFfsetTransformationMatrix = offsetMatrix;

            // The inverse removes the pivot again; combining each fragment matrix with it puts
            // that fragment's geometry relative to the pivot.
            Mirilix.Core.NORTEVEX.BBMatrix44 invMatrix = Mirilix.Core.NORTEVEX.BBMatrix44.Invert(offsetMatrix);

            foreach (Autodesk.Navisworks.Api.Interop.ComApi.InwOaFragment3 frag in fragments)
            {
                Mirilix.Core.NORTEVEX.BBMatrix44 fragMatrix = GetMatrix(frag);
                // Each fragment has its own local-to-world matrix, so the listener's active matrix
                // is set again before that fragment emits its primitives.
                Mirilix.Core.NORTEVEX.BBMatrix44 correctedMatrix = fragMatrix * invMatrix;
                callback.ActiveTransformationMatrix = correctedMatrix;

                // Vertices are requested with normals.
                frag.GenerateSimplePrimitives(Autodesk.Navisworks.Api.Interop.ComApi.nwEVertexProperty.eNORMAL, callback);
            }

            // Only the single mesh that the listener filled in is added, and its bounding box
            // becomes the object's world box.
            object3D.WorldBoundingBox.Union(callback.ActiveMesh.WorldBoundingBox);
            object3D.Lines = callback.Lines;
            object3D.Meshes.Add(callback.ActiveMesh);

            object3D.DisplayName = this.m_oElements[objectIndex].DisplayName;

            // An empty display name falls back to the first descendant's name, when there is one.
            if (string.IsNullOrEmpty(object3D.DisplayName) && this.m_oElements[objectIndex].Descendants != null && this.m_oElements[objectIndex].Descendants.First != null && !string.IsNullOrEmpty(this.m_oElements[objectIndex].Descendants.First.DisplayName))
            {
                object3D.DisplayName = this.m_oElements[objectIndex].Descendants.First.DisplayName;
            }

            // Colour and transparency come from the item's geometry, or else from the first
            // geometry found on the path below.
            var geom = this.m_oElements[objectIndex].Geometry;

            // if there is no geom check children
            if (geom == null && this.m_oElements[objectIndex].Children != null)
            {
                // The search follows only the first child at each level, going down until it finds
                // geometry or a node with no children.
                Autodesk.Navisworks.Api.ModelItem child = this.m_oElements[objectIndex].Children.First;

                while (child != null)
                {
                    geom = child.Geometry;

                    if (geom != null)
                    {
                        break;
                    }

                    if (child.Children != null)
                    {
                        child = child.Children.First;
                    }
                    else
                    {
                        child = null;
                    }
                }
            }

            if (geom != null)
            {
                object3D.HasGeometry = true;

                // Transparency above 1 is read as a percentage and 1 or less as a fraction; for
                // example 50 gives opacity 0.5 and 0.25 gives opacity 0.75.
                if (geom.ActiveTransparency > 1)
                {
                    object3D.Opacity = 1 - (float)geom.ActiveTransparency / 100;
                }
                else
                {
                    object3D.Opacity = 1 - (float)geom.ActiveTransparency;
                }

                // Colour channels are scaled to 0–255 and truncated; for example 0.5 gives 127.
                int red = (int)(255 * geom.ActiveColor.R);
                int green = (int)(255 * geom.ActiveColor.G);
                int blue = (int)(255 * geom.ActiveColor.B);

                object3D.ActiveColor = System.Drawing.Color.FromArgb(red, green, blue);
            }

            // A pure white colour triggers a look-up of the item's material colour, which
            // overrides the colour and opacity if it is found.
            if (object3D.ActiveColor.R == 255 && object3D.ActiveColor.G == 255 && object3D.ActiveColor.B == 255)
            {
                this.GetACADColor(this.m_oElements[objectIndex], ref object3D);
            }

            return object3D;
        }

        /// <summary>
        /// Copies the fragment's 16-value local-to-world matrix into a BBMatrix44, reading indices
        /// 1 to 16 in row order from M11 to M44.
        /// </summary>
        private static Mirilix.Core.NORTEVEX.BBMatrix44 GetMatrix( Autodesk.Navisworks.Api.Interop.ComApi.InwOaFragment3 frag)
        {
            var arr = (Array)frag.GetLocalToWorldMatrix().Matrix;

            return new Mirilix.Core.NORTEVEX.BBMatrix44()
            {
                M11 = (double)arr.GetValue(1),
                M12 = (double)arr.GetValue(2),
                M13 = (double)arr.GetValue(3),
                M14 = (double)arr.GetValue(4),

                M21 = (double)arr.GetValue(5),
                M22 = (double)arr.GetValue(6),
                M23 = (double)arr.GetValue(7),
                M24 = (double)arr.GetValue(8),

                M31 = (double)arr.GetValue(9),
                M32 = (double)arr.GetValue(10),
                M33 = (double)arr.GetValue(11),
                M34 = (double)arr.GetValue(12),

                M41 = (double)arr.GetValue(13),
                M42 = (double)arr.GetValue(14),
                M43 = (double)arr.GetValue(15),
                M44 = (double)arr.GetValue(16)
            };
        }

        /// <summary>
        /// Reads the colour and opacity from the item's "LcOaProteinMaterialAttribute" property
        /// category by matching the properties' text forms.
        /// </summary>
        protected void GetACADColor(Autodesk.Navisworks.Api.ModelItem modelItem, ref Navisworks3DObject nwObject)
        {
            var aMaterial = modelItem.PropertyCategories.FindCategoryByName("LcOaProteinMaterialAttribute");

            if (aMaterial != null)
            {
                // The first property whose text matches the "R:…, G:…, B:…, A:…" pattern sets the
                // colour and opacity, and the loop stops there.
                foreach (Autodesk.Navisworks.Api.DataProperty property in aMaterial.Properties)
                {
                    var sValue = property.ToString();

                    // Components may contain digits, commas and dots; float.TryParse uses the
                    // current culture to read them.
                    var regex = new System.Text.RegularExpressions.Regex("R:(?<red>([0-9,.]+)), G:(?<green>([0-9,.]+)), B:(?<blue>([0-9,.]+)), A:(?<alpha>([0-9,.]+))");
                    var match = regex.Match(sValue);

                    if (match.Success)
                    {
                        var redgroup = match.Groups["red"];
                        var greengroup = match.Groups["green"];
                        var bluegroup = match.Groups["blue"];
                        var alphagroup = match.Groups["alpha"];
                        // Components are expected in the 0–1 range, because they are scaled by 255
                        // below and the alpha is used directly as opacity.
                        float red = 1, green = 1, blue = 1, alpha = 1;
                        float.TryParse(redgroup.Value, out red);
                        float.TryParse(greengroup.Value, out green);
                        float.TryParse(bluegroup.Value, out blue);
                        float.TryParse(alphagroup.Value, out alpha);

                        nwObject.HasGeometry = true;
                        nwObject.Opacity = alpha;
                        nwObject.ActiveColor = System.Drawing.Color.FromArgb((int)(255 * red), (int)(255 * green), (int)(255 * blue));

                        break;
                    }
                }

                // The first property whose name contains "_reflectance" and whose text holds a
                // "Double:" value replaces the opacity with that number and ends the method.
                foreach (Autodesk.Navisworks.Api.DataProperty property in aMaterial.Properties)
                {
                    if (property.Name.Contains("_reflectance"))
                    {
                        var sValue = property.ToString();

                        var regex = new System.Text.RegularExpressions.Regex("Double:(?<double>([0-9,.]+))");
                        var match = regex.Match(sValue);

                        if (match.Success)
                        {
                            var reflectiongroup = match.Groups["double"];
                            float reflection = 1;
                            float.TryParse(reflectiongroup.Value, out reflection);

                            nwObject.Opacity = reflection;
                            nwObject.HasGeometry = true;

                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the name unchanged the first time it is seen after escaping; for example, later
        /// calls with "Wall" give "Wall - 2", then "Wall - 3".
        /// </summary>
        public string GetName(string name)
        {
            // Names are counted after non-ASCII characters are removed, so two names that differ
            // only in those characters share one counter.
            name = this.EscapeXMLEntities(name);

            if (this.m_oNamesList.ContainsKey(name))
            {
                this.m_oNamesList[name]++;

                return name + " - " + this.m_oNamesList[name];
            }

            this.m_oNamesList.Add(name, 1);

            return name;
        }

        /// <summary>
        /// When RemoveCharacters is on, this only deletes characters outside U+0000–U+007F;
        /// XmlWriter itself escapes characters such as &amp; and &lt; when it writes attributes.
        /// </summary>
        protected string EscapeXMLEntities(string inputString)
        {
            var oSettings = Get3DSettings();

            // A null settings object or RemoveCharacters turned off returns the input unchanged.
            if (oSettings == null || oSettings.RemoveCharacters == false)
            {
                return inputString;
            }

            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, @"[^\u0000-\u007F]", string.Empty);

            return inputString;
        }


        /// <summary>
        /// Adds an object to the file as a model node with its mesh resource, and first as a line
        /// set node if it has lines; both use the same parent and transform.
        /// </summary>
        public void Insert3DObject(Navisworks3DObject obj, Mirilix.Core.NORTEVEX.U3D.U3DFile u3d, string parentName)
        {
            if (obj == null)
            {
                return;
            }

            if (parentName != null)
            {
                parentName = this.EscapeXMLEntities(parentName);
            }

            // Lines are inserted first, so when an object has both lines and a mesh, the line node
            // takes the pending metadata and the mesh node gets none.
            if (obj.Lines.Count > 0)
            {
                this.InsertLines(obj, u3d, parentName);
            }

            List<Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DBaseFace> faces = new List<Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DBaseFace>();
            // The running vertex offset shifts each mesh's triangle indices into one combined
            // vertex list; for example, if the first mesh has 4 vertices, index 0 of the second
            // mesh becomes 4.
            uint offset = 0;

            List<Mirilix.Core.NORTEVEX.BBVector3> vertices = new List<Mirilix.Core.NORTEVEX.BBVector3>();

            foreach (Mesh m in obj.Meshes)
            {
                vertices.AddRange(m.Vertices);

                // Each triangle becomes a face with three corners that hold only position indices;
                // no normal or colour indices are set.
                int count = m.Triangles.Count();

                for (int i = 0; i < count; i++)
                {
                    MeshTriangle mt = m.Triangles[i];

                    var corners = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DBaseCornerInfo[3];
                    corners[0] = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DBaseCornerInfo();
                    corners[0].PositionIndex = (uint)mt.C1Index + offset;

                    corners[1] = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DBaseCornerInfo();
                    corners[1].PositionIndex = (uint)mt.C2Index + offset;

                    corners[2] = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DBaseCornerInfo();
                    corners[2].PositionIndex = (uint)mt.C3Index + offset;

                    Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DBaseFace face = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DBaseFace(0, corners);
                    faces.Add(face);
                }

                offset += (uint)m.Vertices.Count;
            }

            // Objects without vertices add no mesh node, material or model resource, and do not
            // advance m_iObjCount.
            if (vertices.Count > 0)
            {
                // "objectN" is used only when the display name is empty; otherwise GetName gives a
                // unique name.
                string name = "object" + this.m_iObjCount;

                if (!string.IsNullOrEmpty(obj.DisplayName))
                {
                    name = this.GetName(obj.DisplayName);
                }

                // The node, the mesh resource and the palette key all use the same name, which is
                // how the node finds its model resource.
                string meshName = name;

                Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockModelNode node = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockModelNode(meshName, name);

                // The parent node carries the object's pivot translation; Generate3DObjects later
                // multiplies in the recentring offset.
                Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode pnode = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode(parentName, obj.TransformationMatrix);

                // Metadata is attached once and then cleared, so it cannot carry over to the next
                // object.
                if (!string.IsNullOrEmpty(this.m_sMetadata))
                {
                    Mirilix.Core.NORTEVEX.U3D.U3DMetaData metaData = new Mirilix.Core.NORTEVEX.U3D.U3DMetaData(this.m_sMetadata);

                    node.AddMetaData(metaData);

                    this.m_sMetadata = null;
                }

                node.SetParentNode(pnode);
                u3d.NodePalette.Add(meshName, node);

                // A default material is made for every mesh, but it is added to the palette only
                // when its colour and opacity key is new.
                var material = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockMaterialResource.GetDefault(u3d);
                material.SetName("material_" + this.m_iObjCount);

                // Objects with no geometry data get a fixed colour (0.01, 0.5, 0.7) and keep the
                // default opacity.
                if (!obj.HasGeometry)
                {
                    material.DiffuseColor = new Mirilix.Core.NORTEVEX.BBColor4(0.01f, 0.5f, 0.7f);
                }
                else
                {
                    float r = (float)obj.ActiveColor.R / 255;
                    float g = (float)obj.ActiveColor.G / 255;
                    float b = (float)obj.ActiveColor.B / 255;

                    material.DiffuseColor = new Mirilix.Core.NORTEVEX.BBColor4(r, g, b);
                    material.Opacity = obj.Opacity;
                }

                int descriptorIdx = 0; // the primary shading description is always 0
                // The key joins the three diffuse channels and the opacity, so any difference in
                // one of them creates a new material and shader.
                string materialDescription = material.DiffuseColor.Red + "-" + material.DiffuseColor.Green + "-" + material.DiffuseColor.Blue + "-" + material.Opacity;

                if (!this.m_oMatterialDescription.ContainsKey(materialDescription))
                {
                    // The index is the palette count minus one, read before this material is
                    // added; the shader is named from it, and the shading ID below uses it plus
                    // one.
                    descriptorIdx = u3d.MaterialResourcePalette.Count - 1;
                    this.m_oMatterialDescription.Add(materialDescription, descriptorIdx);

                    u3d.MaterialResourcePalette.Add(material.Name, material);

                    var shader = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockLitTextureShader.GetDefault(u3d);
                    shader.SetName("shader_" + descriptorIdx);
                    shader.SetMaterialName(material.Name);

                    u3d.LitTextureShaderResourcePalette.Add(shader.Name, shader);
                }
                else
                {
                    // A repeated colour and opacity reuses the shader index stored for the first
                    // object that had it.
                    descriptorIdx = this.m_oMatterialDescription[materialDescription];
                }

                // The node points at its shader by the same "shader_N" name used when the shader
                // was registered.
                node.SetShadingModifier("shader_" + descriptorIdx, Mirilix.Core.NORTEVEX.U3D.Blocks.ShaderAttribFlags.Phantom);

                Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DShadingDescription aShadingDescr = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DShadingDescription();
                aShadingDescr.OriginalShadingID = (uint)(descriptorIdx + 1);

                // The mesh gets the combined vertices and faces, no normals, and empty diffuse,
                // specular and texture-coordinate arrays.
                Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockRightHemisphere mesh = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockRightHemisphere(u3d, name, new System.Collections.Generic.List<Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DShadingDescription> { aShadingDescr }, vertices.ToArray(), null, faces.ToArray(), new Mirilix.Core.NORTEVEX.BBColor4[0], new Mirilix.Core.NORTEVEX.BBColor4[0], new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureCoord[0]);
                u3d.ModelResourcePalette.Add(name, mesh);

                // The count advances only when a mesh was actually added.
                this.m_iObjCount++;
            }
        }

        /// <summary>
        /// Builds a line set from the object's point list, where each pair of points is one
        /// segment, colours every point with the object's colour, and adds a node for it under the
        /// given parent.
        /// </summary>
        public void InsertLines(Navisworks3DObject obj, Mirilix.Core.NORTEVEX.U3D.U3DFile u3d, string parentName)
        {
            var LSet = (Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockLineSet)Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockLineSet.GetDefault(u3d);
            LSet.Positions = obj.Lines.ToArray();
            LSet.PositionCount = (uint)obj.Lines.Count;
            LSet.LineSetDescription.PositionCount = LSet.PositionCount;
            // Positions come in pairs, so the line count is half the position count; for example 6
            // positions give 3 lines.
            LSet.LineSetDescription.LineCount = LSet.PositionCount / 2;

            // "lineN" is used only when the display name is empty; a display name goes through
            // GetName, so it can receive a suffix shared with meshes and categories.
            string name = "line" + this.m_iLineCount;

            if (!string.IsNullOrEmpty(obj.DisplayName))
            {
                name = this.GetName(obj.DisplayName);
            }

            string meshName = name;

            Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockLineSetContinuation continuation = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockLineSetContinuation(LSet, meshName, obj.Lines.ToArray());
            LSet.SetContinuation(continuation);
            LSet.SetName(meshName);

            Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockModelNode node = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockModelNode(meshName, name);

            Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode pnode = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode(parentName, obj.TransformationMatrix);

            // Pending metadata is attached to this line node and cleared, so the mesh node built
            // after it gets none.
            if (!string.IsNullOrEmpty(this.m_sMetadata))
            {
                Mirilix.Core.NORTEVEX.U3D.U3DMetaData metaData = new Mirilix.Core.NORTEVEX.U3D.U3DMetaData(this.m_sMetadata);

                node.AddMetaData(metaData);

                this.m_sMetadata = null;
            }

            node.SetParentNode(pnode);
            u3d.NodePalette.Add(meshName, node);

            // The line colour is the object's ActiveColor scaled to 0–1 and is the same for every
            // point.
            Mirilix.Core.NORTEVEX.BBColor4 color = new Mirilix.Core.NORTEVEX.BBColor4((float)obj.ActiveColor.R / 255, (float)obj.ActiveColor.G / 255, (float)obj.ActiveColor.B / 255);

            // Both the array and the list of diffuse colours get one entry per position.
            LSet.DiffuseColors = new Mirilix.Core.NORTEVEX.BBColor4[LSet.PositionCount];
            LSet.DiffuseColorsList = new List<Mirilix.Core.NORTEVEX.BBColor4>();

            for (int i = 0; i < LSet.PositionCount; i++)
            {
                LSet.DiffuseColors[i] = color;
                LSet.DiffuseColorsList.Add(color);
            }

            LSet.LineSetDescription.DiffuseColorCount = LSet.PositionCount;

            LSet.DiffuseCount = LSet.PositionCount;

            // Each line's two ends take their colours from the entries at their own position
            // indices, which all hold the same colour.
            foreach (Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DNewLineInfo lineInfo in LSet.LineInfo)
            {
                lineInfo.HasDiffuseColors[0] = true;
                lineInfo.HasDiffuseColors[1] = true;

                lineInfo.DiffuseColorIndices[0] = lineInfo.FirstPositionIndex;
                lineInfo.DiffuseColorIndices[1] = lineInfo.SecondPositionIndex;
            }

            var shadingDescr = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DShadingDescription() { Attributes = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DShadingDescription.ShadingFlags.ShaderAttrib | Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DShadingDescription.ShadingFlags.Diffuse, OriginalShadingID = (uint)(this.m_iObjCount + 1) };
            LSet.LineSetDescription.AddShadingDescription(shadingDescr);

            // The line set is registered under the name set by SetName, which matches the node's
            // name.
            u3d.ModelResourcePalette.Add(LSet.Name, LSet);
            this.m_iLineCount++;
        }

        /// <summary>
        /// Turns each element into scene nodes, following the selection's COM paths in step with
        /// the element list, and afterwards moves every model node so the scene's bounding box is
        /// centred on the origin. Returns false on cancel or low memory.
        /// </summary>
        protected bool Generate3DObjects(Mirilix.Core.NORTEVEX.U3D.U3DFile u3d, List<NavisworksElement> elements)
        {
            int step = 0;
            int totalSteps = elements.Count;

            if (this.m_oCallback != null)
            {
                (this.m_oCallback as Mirilix.Windows.Utilities.UI.FormProgress).Text = NavisworksRibbon.Properties.Resources.strGenerationU3DObjects;
                (this.m_oCallback as Mirilix.Windows.Utilities.UI.FormProgress).EnableTimer = false;
                this.m_oCallback.Begin(0, totalSteps);
                System.Windows.Forms.Application.DoEvents();
            }

            // The object counter and the material look-up table restart for each export.
            this.m_iObjCount = 0;
            this.m_oMatterialDescription = new Dictionary<string, int>();

            // The element items are collected in list order, so the path at a given index and
            // elements[index] refer to the same item.
            var allItems = new Autodesk.Navisworks.Api.ModelItemCollection();
            
            foreach (NavisworksElement elem in elements)
            {
                allItems.Add(elem.Item);
            }

            this.m_oElements = allItems;

            // The COM selection built from that collection provides the fragment paths that
            // Create3DObject needs.
            var logicalSelection = Autodesk.Navisworks.Api.ComApi.ComApiBridge.ToInwOpSelection(allItems);
            var oSettings = this.Get3DSettings();
            // The box starts inverted, with its minimum at MaxValue and its maximum at MinValue,
            // so the first Union takes the first object's box.
            var worldBoundingBox = new Mirilix.Core.NORTEVEX.BBBoundingBox(Mirilix.Core.NORTEVEX.BBVector3.MaxValue, Mirilix.Core.NORTEVEX.BBVector3.MinValue);
            int objIndex = 0;

            foreach (Autodesk.Navisworks.Api.Interop.ComApi.InwOaPath3 path in logicalSelection.Paths())
            {
                // Every 1000 steps a full collection is forced.
                if (step > 0 && step % 1000 == 0)
                {
                    GC.Collect();
                }

                if (this.m_oCallback != null)
                {
                    // A Cancel result on the progress form stops the export and sets Result to 2;
                    // nodes already added remain in u3d.
                    if ((this.m_oCallback as System.Windows.Forms.Form).DialogResult == System.Windows.Forms.DialogResult.Cancel)
                    {
                        (this.m_oCallback as Mirilix.Windows.Utilities.UI.FormProgress).Result = 2;
                        return false;
                    }

                    // Progress shows the step, the total and the number of meshes added so far.
                    string sElem = string.Format(NavisworksRibbon.Properties.Resources.StrProcessingElement, ++step, totalSteps, this.m_iObjCount);
                    this.m_oCallback.SetText(sElem);
                    this.m_oCallback.StepTo(step);
                    System.Windows.Forms.Application.DoEvents();
                }

                // objIndex matches the position of this path in elements; it advances once per
                // path when Create3DObject is called.
                string parentName = elements[objIndex].ParentName;

                // Metadata is generated just before the object is created and inserted, so the
                // node built next picks it up.
                if (oSettings != null && oSettings.ExportProperties)
                {
                    var modelItem = elements[objIndex].Item;

                    GenerateMetadata(modelItem);
                }

                var object3D = Create3DObject(path, objIndex++);

                Insert3DObject(object3D, u3d, parentName);

                // The scene box grows with each object's box; it is used only for recentring after
                // the loop.
                worldBoundingBox.Union(object3D.WorldBoundingBox);

                // Memory is checked after each object; a shortfall sets
                // NotEnoughPhysicalMemoryToFinishExport and stops the export.
                if (!this.IsAvailablePhysicalMemoryEnough())
                {
                    return false;
                }
            }

            // Translating by the negative centre recentres the scene; for example, a box from 0 to
            // 10 on one axis gives a shift of -5.
            var offsetMatrix = Mirilix.Core.NORTEVEX.BBMatrix44.Translation(-worldBoundingBox.Center);

            // Only model nodes are shifted; group nodes for categories and "All" keep their
            // matrices.
            foreach (var node in u3d.NodePalette.Values)
            {
                if (node is Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockModelNode)
                {
                    foreach (var pNode in node.ParentNodes)
                    {
                        pNode.Matrix *= offsetMatrix;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes one empty &lt;item&gt; element whose name and value attributes pass through
        /// EscapeXMLEntities.
        /// </summary>
        protected void AddNewItem(System.Xml.XmlWriter xw, string definition, string value)
        {
            xw.WriteStartElement("item");
            xw.WriteAttributeString("name", this.EscapeXMLEntities(definition));
            xw.WriteAttributeString("value", this.EscapeXMLEntities(value));
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes the item's properties as XML into m_sMetadata: a "namespace" root holds one
        /// header item per category with an empty value, followed by one item per property, and an
        /// empty item separates each category from the one before it.
        /// </summary>
        protected void GenerateMetadata(Autodesk.Navisworks.Api.ModelItem modelItem)
        {
            // Cleared first, so a failure while building leaves no stale metadata from the
            // previous item.
            this.m_sMetadata = null;

            using (System.IO.StringWriter sw = new System.IO.StringWriter())
            {
                int nCount = 0;
                System.Xml.XmlWriterSettings xws = new System.Xml.XmlWriterSettings();
                xws.OmitXmlDeclaration = true;

                using (System.Xml.XmlWriter xw = System.Xml.XmlWriter.Create(sw, xws))
                {
                    // XmlWriterSettings omits the declaration, so the string starts directly with
                    // this root element.
                    xw.WriteStartElement("namespace");
                    xw.WriteAttributeString("name", "Mirilix Navisworks PDF Plugin");

                    foreach (Autodesk.Navisworks.Api.PropertyCategory pc in modelItem.PropertyCategories)
                    {
                        if (pc != null)
                        {
                            string definition = string.Empty;
                            string value = string.Empty;
                            int nRecCount = 0;

                            // The empty separator item is written before every category after the
                            // first.
                            if (nCount > 0)
                            {
                                definition = string.Empty;
                                value = string.Empty;

                                AddNewItem(xw, definition, value);
                            }

                            definition = pc.DisplayName;
                            value = string.Empty;

                            this.AddNewItem(xw, definition, value);

                            foreach (Autodesk.Navisworks.Api.DataProperty prop in pc.Properties)
                            {
                                if (prop != null)
                                {
                                    definition = prop.DisplayName;

                                    try
                                    {
                                        // The value's text form starts with its data type and a
                                        // colon, and that prefix is removed; properties that throw
                                        // while being read are skipped.
                                        string strDataType = prop.Value.DataType.ToString();
                                        value = prop.Value.ToString().Replace(strDataType + ":", "");

                                        AddNewItem(xw, definition, value);

                                        ++nRecCount;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            ++nCount;
                        }
                    }


                    xw.WriteEndElement(); // We are not calling writer.WriteEndDocument(), so we must close root element by hand.
                }

                // With no category at all the result is an empty string, which the callers treat
                // as having no metadata.
                if (nCount == 0)
                {
                    this.m_sMetadata = string.Empty;
                    return;
                }

                this.m_sMetadata = sw.ToString();
            }
        }

        /// <summary>
        /// Walks the items recursively. Leaves, and nodes that are not worth a category, become
        /// elements under the current category name; other nodes become categories and are walked
        /// in turn. Returns false only when the user cancels.
        /// </summary>
        protected bool ParseChildren(Autodesk.Navisworks.Api.ModelItemCollection items, string categoryParent, bool excludeATTDEF, ref Autodesk.Navisworks.Api.ModelItemCollection newItems, ref List<NavisworksElement> elements)
        {
            // A null collection counts as nothing to do, not as a failure.
            if (items == null)
            {
                return true;
            }

            foreach (Autodesk.Navisworks.Api.ModelItem child in items)
            {
                // With ATTDEF exclusion on, an item is skipped when its own class name contains
                // "ATTDEF" or when a child or grandchild's class name does; deeper levels are not
                // checked.
                if (excludeATTDEF)
                {
                    if (child.ClassName.Contains("ATTDEF") == true)
                    {
                        continue;
                    }

                    bool containsATTDEF = false;

                    if (child.Children.First != null)
                    {
                        foreach (var ch in child.Children)
                        {
                            if (ch.ClassName.Contains("ATTDEF") == true)
                            {
                                containsATTDEF = true;
                                break;
                            }

                            if (ch.Children.First != null)
                            {
                                foreach (var c in ch.Children)
                                {
                                    if (c.ClassName.Contains("ATTDEF") == true)
                                    {
                                        containsATTDEF = true;
                                        break;
                                    }
                                }

                                if (containsATTDEF)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    if (containsATTDEF)
                    {
                        continue;
                    }
                }

                // A node with no children is a leaf.
                if (child.Children == null || child.Children.First == null)
                {
                    // Leaf faces and face sets that have geometry are added directly, without the
                    // duplicate check below.
                    if(child.ClassName.ToLower() == "face" || child.ClassName.ToLower() == "face set")
                    {
                        if(child.Geometry != null)
                        {
                            NavisworksElement elem =  new NavisworksElement();
                            elem.ParentName = categoryParent;
                            elem.Item = child;
                            elements.Add(elem);

                            continue;
                        }
                    }
                    
                    var item = child;
                    int newCount = newItems.Count;

                    // An element is added only if the collection grew, so an item that is already
                    // in newItems does not become a second element.
                    newItems.Add(item);
                    if (newCount != newItems.Count)
                    {
                        NavisworksElement elem = new NavisworksElement();
                        elem.ParentName = categoryParent;
                        elem.Item = item;
                        elements.Add(elem);
                    }

                    continue;
                }

                // A node becomes a category only if at least one child lacks geometry or has a
                // display name, and has exactly one instance.
                bool isValid = false;
                var count = child.Children.Count();

                foreach (Autodesk.Navisworks.Api.ModelItem ch in child.Children)
                {
                    if (ch.Geometry == null || !string.IsNullOrEmpty(ch.DisplayName))
                    {
                        // Counting stops at 2, because only the question of whether there is
                        // exactly one instance matters.
                        int cnt = 0;
                        foreach (Autodesk.Navisworks.Api.ModelItem i in ch.Instances)
                        {
                            cnt++;
                            if (cnt > 1)
                            {
                                break;
                            }
                        }

                        if (cnt == 1)
                        {
                            isValid = true;
                            break;
                        }
                    }
                }

                // A node that fails the test is kept whole as one element instead of being split
                // into its children.
                if (!isValid)
                {

                    var mSet = child;
                    int newCount = newItems.Count;

                    newItems.Add(mSet);
                    if (newCount != newItems.Count)
                    {
                        NavisworksElement elem = new NavisworksElement();
                        elem.ParentName = categoryParent;
                        elem.Item = mSet;
                        elements.Add(elem);
                    }

                    continue;
                }

                string name = child.DisplayName;

                // An unnamed node with exactly one child is folded into the current category, and
                // its children take the parent's category name.
                if (string.IsNullOrEmpty(name) && count == 1)
                {
                    name = categoryParent;
                }
                else
                {
                    // GetName makes every category name unique, including empty names; for
                    // example, a second "Level 1" becomes "Level 1 - 2".
                    name = this.GetName(name);

                    if (!this.m_oCategories.ContainsKey(name))
                    {
                        NavisworksCategory cat = new NavisworksCategory(name, categoryParent);
                        cat.Item = child;

                        this.m_oCategories.Add(name, cat);
                    }
                }

                // A Cancel result on the progress form sets Result to 2 and ends the walk; the
                // false return travels up through every recursive call.
                if (this.m_oCallback != null)
                {
                    if ((this.m_oCallback as System.Windows.Forms.Form).DialogResult == System.Windows.Forms.DialogResult.Cancel)
                    {
                        (this.m_oCallback as Mirilix.Windows.Utilities.UI.FormProgress).Result = 2;
                        return false;
                    }

                    string sElem = string.Format(NavisworksRibbon.Properties.Resources.StrProcessingSingleElement, name);
                    this.m_oCallback.SetText(sElem);
                    System.Windows.Forms.Application.DoEvents();
                }

                // The children are copied into a new collection, which is passed as the next level
                // of the walk.
                Autodesk.Navisworks.Api.ModelItemCollection childCol = new Autodesk.Navisworks.Api.ModelItemCollection();

                foreach (Autodesk.Navisworks.Api.ModelItem ch in child.Children)
                {
                    childCol.Add(ch);
                }

                // The category name chosen above becomes the parent name of everything found below
                // this node.
                if (!this.ParseChildren(childCol, name, excludeATTDEF, ref newItems, ref elements))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the free physical memory in bytes and compares it with the fixed threshold;
        /// failing the check also sets NotEnoughPhysicalMemoryToFinishExport, which nothing in this
        /// class sets back to false.
        /// </summary>
        private bool IsAvailablePhysicalMemoryEnough()
        {
            Microsoft.VisualBasic.Devices.ComputerInfo compInfo = new Microsoft.VisualBasic.Devices.ComputerInfo();
            if (compInfo.AvailablePhysicalMemory < Navisworks3DModel.MIN_AVAILABLE_PHYSICAL_MEMORY)
            {
                this.NotEnoughPhysicalMemoryToFinishExport = true;

                return false;
            }

            return true;
        }

    }
}
