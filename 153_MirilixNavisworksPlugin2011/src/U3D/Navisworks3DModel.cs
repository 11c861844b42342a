/*
 * Exports the current Navisworks selection to a U3D file through a progress form.
 * GenerateU3DFileStub calls GenerateU3DFile on the form's thread. That method first walks the
 * selection with ParseChildren, which sorts items into category group nodes and leaf elements.
 * Generate3DObjects then turns each element's COM geometry into a mesh with Create3DObject, and
 * Insert3DObject adds the mesh as a model node, material, shader and CLOD mesh. The phases share
 * state through fields: unique-name counters, categories, material keys, the element list indexed
 * in step with the COM paths, and an XML metadata string that GenerateMetadata fills and the next
 * created node takes and clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Cryptography;
using System.Xml;

using Autodesk.Navisworks.Api.Interop.ComApi;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ComApi;


using Mirilix.Windows.Utilities;

using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using IProgressCallback = Mirilix.Core.Utilities.GUI.IProgressCallback;
using FormProgress = Mirilix.Windows.Utilities.UI.FormProgress;

namespace Mirilix.NavisworksPlugin2011.U3D
{
    /// <summary>
    /// Keeps per-export state in fields. GenerateU3DFile resets names and categories, and
    /// Generate3DObjects resets the object counter, the material keys and the element list.
    /// </summary>
    public class Navisworks3DModel
    {
        #region Variables

        /// <summary>
        /// Has the same signature as GenerateU3DFile, so a handler can be passed to Control.Invoke
        /// as a delegate.
        /// </summary>
        internal delegate bool GenerateU3DDelegate(string outputFileName, int postprocessing);
        /// <summary>
        /// The constructor subscribes GenerateU3DFile, so invoking this event runs the export.
        /// </summary>
        internal event GenerateU3DDelegate GenerateU3DEvent;

        public WinLogger Logger;

        /// <summary>
        /// Set by GenerateU3DFileStub and cast to FormProgress for titles, timer and cancel checks.
        /// When it is null, every progress and cancel step is skipped.
        /// </summary>
        private IProgressCallback m_oCallback;
        /// <summary>
        /// Loaded lazily by Get3DSettings and cleared by Reset, so each export reads the settings
        /// fresh.
        /// </summary>
        protected ThreeDSettings m_oSettings = null;

        /// <summary>
        /// Counts inserted objects. It supplies the "objectN" fallback node names and the
        /// "material_N" names, and Generate3DObjects sets it back to zero.
        /// </summary>
        protected int m_iObjCount = 0;
        protected int cnt = 0;

        /// <summary>
        /// XML produced by GenerateMetadata. The next group or model node that finds it non-empty
        /// attaches it and sets it to null, so it never carries over to a later node.
        /// </summary>
        protected string m_sMetadata = null;
        /// <summary>
        /// Times each escaped name has been handed out by GetName, shared by category and object
        /// names within one export.
        /// </summary>
        protected Dictionary<string, int> m_oNamesList = new Dictionary<string, int>();

        /// <summary>
        /// Maps a "red-green-blue-opacity" key to a shader index, so objects with equal colour and
        /// opacity share one material and shader.
        /// </summary>
        protected Dictionary<string, int> m_oMatterialDescription = new Dictionary<string, int>();

        /// <summary>
        /// Categories keyed by their unique name. Each one becomes a group node whose parent is the
        /// enclosing category's name.
        /// </summary>
        protected Dictionary<string, NavisworksCategory> m_oCategories = new Dictionary<string, NavisworksCategory>();
        /// <summary>
        /// Model items in the same order as the paths of the COM selection built from them.
        /// Create3DObject reads names and geometry by position, so both sequences must stay
        /// aligned.
        /// </summary>
        protected ModelItemCollection m_oElements = null;

        #endregion

        #region Constructor

        public Navisworks3DModel()
        {
            // Wires the event to the export method so the stub can run it through the form's
            // Invoke.
            this.GenerateU3DEvent += this.GenerateU3DFile;
        }

        #endregion

        #region Functions

        /// <summary>
        /// The form must also implement IProgressCallback, or the cast throws. Invoke runs
        /// GenerateU3DFile synchronously on the thread that owns the form and returns its boxed
        /// bool, which is unboxed here.
        /// </summary>
        public bool GenerateU3DFileStub(string fileName, Int32 postprocessing, Form pCallback)
        {
            this.m_oCallback = (IProgressCallback)pCallback;            
            return (bool)pCallback.Invoke(GenerateU3DEvent, fileName, postprocessing);
        }        

        /// <summary>
        /// Clears only the cached settings. Name, category and material state are reset later by
        /// the export phases themselves.
        /// </summary>
        protected void Reset()
        {
            m_oSettings = null;
        }

        /// <summary>
        /// Returns false if the user cancels during parsing or generation, or if parsing finds no
        /// exportable element (after showing an error box). Otherwise it writes the file and
        /// returns true.
        /// </summary>
        public bool GenerateU3DFile(string fileName, int postprocessing)
        {            
            Reset();

            ModelItemCollection elements = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems;
            // Counts the selected items plus all their descendants. This sets the range for the
            // progress bar during the category pass.
            Int32 itemsCount = elements.DescendantsAndSelf.Count();

            // Receives every item queued for export. ParseChildren compares its Count before and
            // after Add to tell whether an item is new, which keeps duplicates out.
            ModelItemCollection subElements = new ModelItemCollection();

            if (m_oCallback != null)
            {
                ((FormProgress)m_oCallback).Text = Mirilix.NavisworksPlugin2011.Properties.Resources.strGeneratingCategories;
                ((FormProgress)m_oCallback).EnableTimer = false;
                m_oCallback.Begin(0, itemsCount);
                System.Windows.Forms.Application.DoEvents();
            }

            // Fresh dictionaries per run, so name numbering restarts at the bare name and earlier
            // categories are not exported again.
            m_oNamesList = new Dictionary<string, int>();
            m_oCategories = new Dictionary<string, NavisworksCategory>();
            List<NavisworksElement> validElements = new List<NavisworksElement>();

            // The empty parent name marks top-level categories and elements. A false result means
            // the user cancelled.
            bool result = ParseChildren(elements, "", ref subElements, ref validElements);
            if(!result)
            {
                return false;
            }

            if(validElements == null || validElements.Count == 0)
            {
                MessageBox.Show(Mirilix.NavisworksPlugin2011.Properties.Resources.strNoU3DObjectsGenerated, Mirilix.NavisworksPlugin2011.Properties.Resources.strError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            

            String scenename = "All";
            U3DFile file = new U3DFile(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory());

            // The root group node is registered under "All" before any category is added.
            U3DBlockGroupNode groupNode = new U3DBlockGroupNode(scenename);

            file.NodePalette.Add(scenename, groupNode);

            
            // Adds a single view node, "Default", tied to "camera_navisworks".
            U3DBlockViewNode viewNode = new U3DBlockViewNode("Default", "camera_navisworks");
            file.ViewNodePalette.Add("Default", viewNode);
            
            ThreeDSettings settings = this.Get3DSettings();

            // Categories are added in dictionary order, each with its parent's unique name, so the
            // group hierarchy mirrors the recursion in ParseChildren.
            foreach(string key in m_oCategories.Keys)
            {
                NavisworksCategory category = m_oCategories[key];
                
                U3DBlockGroupNode group = new U3DBlockGroupNode(category.Name, category.ParentName);

                // With property export on, the category's source item is serialised to XML. An
                // empty result (no property categories) attaches nothing, and the field is cleared
                // after use so the metadata is not reused.
                if (settings != null && settings.ExportProperties)
                {
                    this.GenerateMetadata(category.Item);
                    if (!string.IsNullOrEmpty(m_sMetadata))
                    {
                        String metadataValue = m_sMetadata;

                        U3DMetaData metaData = new U3DMetaData(metadataValue);
                        group.AddMetaData(metaData);

                        m_sMetadata = null;
                    }
                }

                // Keys are unique because category names come from GetName and duplicates are
                // skipped when they are recorded.
                file.NodePalette.Add(category.Name, group);
            }

            if (m_oCallback != null)
            {
                ((FormProgress)m_oCallback).SetText(Mirilix.NavisworksPlugin2011.Properties.Resources.strAllCategoriesGenerated);
            }
            
            // False here also means the user cancelled, so no file is written.
            result = Generate3DObjects(file, validElements);
            if (!result)
            {
                return false;
            }

            if (m_oCallback != null)
            {
                ((FormProgress)m_oCallback).SetText(Mirilix.NavisworksPlugin2011.Properties.Resources.strAllElementsGenerated);
                ((FormProgress)m_oCallback).Text = Mirilix.NavisworksPlugin2011.Properties.Resources.strSavingU3DFile;
                System.Windows.Forms.Application.DoEvents();
            }
            
            file.WriteToFile(fileName);
            return true;
        }

        /// <summary>
        /// Creates and loads the settings on first use and returns the cached object until Reset
        /// clears it.
        /// </summary>
        protected ThreeDSettings Get3DSettings()
        {
            if (this.m_oSettings == null)
            {
                this.m_oSettings = new ThreeDSettings();
                this.m_oSettings.Load();
            }

            return this.m_oSettings;
        }

        /// <summary>
        /// Finds the mesh origin as the mean of the fragment origins in world space. For example,
        /// two fragments whose local origins land at x=0 and x=10 give a centre at x=5. Vertices
        /// are then emitted relative to that centre. With no fragments the loop never divides and
        /// the centre stays at zero.
        /// </summary>
        protected Navisworks3DObject Create3DObject(InwOaPath3 path, int objectIndex)
        {
            CallbackGeomListener pProc = new CallbackGeomListener();

            InwNodeFragsColl fragments = path.Fragments();
            int fragsCount = fragments.Count;

            BBVector3 center = BBVector3.Zero;
            BBMatrix44 frag2World;

            foreach (InwOaFragment3 frag in fragments)
            {
                frag2World = GetMatrix(frag);
                center += BBVector3.TransformCoordinate(BBVector3.Zero, ref frag2World) / (double)fragsCount;
            }
            
            // The object's node transform is a translation to the centre. The listener uses the
            // same matrix as an offset.
            BBMatrix44 transform = BBMatrix44.Translation(center);

            Navisworks3DObject mesh = new Navisworks3DObject();            
            mesh.TransformationMatrix = transform;
            pProc.OFfsetTransformationMatrix = transform;

            BBMatrix44 transform2 = BBMatrix44.Invert(transform);

            foreach (InwOaFragment3 frag in fragments)
            {                
                // Multiplying the fragment-to-world matrix by the inverse translation takes the
                // geometry into the centred local frame, so after the node transform moves it back
                // the world position is unchanged.
                pProc.ActiveTransformationMatrix = GetMatrix(frag) * transform2;
                frag.GenerateSimplePrimitives(nwEVertexProperty.eNORMAL, pProc);
            }

            mesh.WorldBoundingBox.Union(pProc.ActiveMesh.WorldBoundingBox);
            mesh.Meshes.Add(pProc.ActiveMesh);

            // Uses the element's display name, falling back to the first descendant's name when
            // the element's own name is empty.
            mesh.DisplayName = m_oElements[objectIndex].DisplayName;
            if (string.IsNullOrEmpty(mesh.DisplayName) && m_oElements[objectIndex].Descendants != null && m_oElements[objectIndex].Descendants.First != null && !string.IsNullOrEmpty(m_oElements[objectIndex].Descendants.First.DisplayName))
            {
                mesh.DisplayName = m_oElements[objectIndex].Descendants.First.DisplayName;
            }
            
            ModelGeometry modelGeom = m_oElements[objectIndex].Geometry;

            // With no geometry on the item, descends only along first children until a node with
            // geometry is found or the chain ends.
            if (modelGeom == null && m_oElements[objectIndex].Children != null)
            {
                ModelItem children = m_oElements[objectIndex].Children.First;

                while (children != null)
                {
                    modelGeom = children.Geometry;

                    if (modelGeom != null)
                    {
                        break;
                    }

                    if (children.Children != null)
                    {
                        children = children.Children.First;
                    }
                    else
                    {
                        children = null;
                    }
                }
            }

            if (modelGeom != null)
            {
                mesh.HasGeometry = true;

                // Values above 1 are taken as percentages and values up to 1 as fractions. So 50
                // gives opacity 0.5, 0.3 gives 0.7, and exactly 1.0 gives 0.
                if (modelGeom.ActiveTransparency > 1.0)
                {
                    mesh.Opacity = 1.0f - ((float)(modelGeom.ActiveTransparency)) / 100.0f;
                }
                else
                {
                    mesh.Opacity = 1.0f - ((float)(modelGeom.ActiveTransparency));
                }

                // Colour channels in 0..1 are scaled and truncated: 0.5 becomes 127.
                int red = (int)(255.0 * modelGeom.ActiveColor.R);
                int green = (int)(255.0 * modelGeom.ActiveColor.G);
                int blue = (int)(255.0 * modelGeom.ActiveColor.B);

                mesh.ActiveColor = System.Drawing.Color.FromArgb(red, green, blue);
            }

            // A pure white colour sends the lookup to the material attribute category, which may
            // supply a different colour and opacity.
            if (mesh.ActiveColor.R == 255 && mesh.ActiveColor.G == 255 && mesh.ActiveColor.B == 255)
            {
                this.GetACADColor(m_oElements[objectIndex], ref mesh);
            }

            return mesh;
        }

        /// <summary>
        /// Reads indices 1 to 16 of the COM array, so it expects a one-based SAFEARRAY of 16
        /// doubles. It copies them in order into M11…M44, one row of four at a time.
        /// </summary>
        static private BBMatrix44 GetMatrix(InwOaFragment3 frag)
        {
            InwLTransform3f trans = frag.GetLocalToWorldMatrix();

            Array matrix3 = (Array)trans.Matrix;

            BBMatrix44 mesh2World = new BBMatrix44();
            mesh2World.M11 = (double)matrix3.GetValue(1);
            mesh2World.M12 = (double)matrix3.GetValue(2);
            mesh2World.M13 = (double)matrix3.GetValue(3);
            mesh2World.M14 = (double)matrix3.GetValue(4);
            mesh2World.M21 = (double)matrix3.GetValue(5);
            mesh2World.M22 = (double)matrix3.GetValue(6);
            mesh2World.M23 = (double)matrix3.GetValue(7);
            mesh2World.M24 = (double)matrix3.GetValue(8);
            mesh2World.M31 = (double)matrix3.GetValue(9);
            mesh2World.M32 = (double)matrix3.GetValue(10);
            mesh2World.M33 = (double)matrix3.GetValue(11);
            mesh2World.M34 = (double)matrix3.GetValue(12);
            mesh2World.M41 = (double)matrix3.GetValue(13);
            mesh2World.M42 = (double)matrix3.GetValue(14);
            mesh2World.M43 = (double)matrix3.GetValue(15);
            mesh2World.M44 = (double)matrix3.GetValue(16);

            return mesh2World;
        }

        /// <summary>
        /// Looks for the "LcOaProteinMaterialAttribute" category. The first property whose text
        /// matches the "R:…, G:…, B:…, A:…" pattern sets colour and alpha: "R:0.5, G:0.25, B:1,
        /// A:0.8" gives RGB (127,63,255) and opacity 0.8. Without that category the object is left
        /// unchanged.
        /// </summary>
        protected void GetACADColor(ModelItem modelItem, ref Navisworks3DObject nwObject)
        {
            PropertyCategory proteinCategory = modelItem.PropertyCategories.FindCategoryByName("LcOaProteinMaterialAttribute");
            if (proteinCategory != null)
            {
                foreach(DataProperty prop in proteinCategory.Properties)
			    {                    
                    string description = prop.ToString();
                    
                    Regex regex = new Regex("R:(?<red>([0-9,.]+)), G:(?<green>([0-9,.]+)), B:(?<blue>([0-9,.]+)), A:(?<alpha>([0-9,.]+))");

                    Match m = regex.Match(description);                     

                    if(m.Success)
				    {
					    Group red = m.Groups["red"];                        
					    Group green = m.Groups["green"];                        
					    Group blue = m.Groups["blue"];                        
					    Group alpha = m.Groups["alpha"];

					    float r = 1.0f;
					    float g = 1.0f;
					    float b = 1.0f;
					    float a = 1.0f;
					
					    // A failed TryParse sets its out value to 0, replacing the 1.0 default, so
					    // an unparsable channel becomes 0.
					    float.TryParse(red.Value, out r);
					    float.TryParse(green.Value, out g);
					    float.TryParse(blue.Value, out b);
					    float.TryParse(alpha.Value, out a);
					
					    nwObject.HasGeometry = true;
                        nwObject.Opacity = a;
					    nwObject.ActiveColor = System.Drawing.Color.FromArgb((Int32)(255.0f * r), (Int32)(255.0f * g), (Int32)(255.0f * b));

                        break;
				    }
			    }

                // Runs after the colour pass. The first "_reflectance" property holding a
                // "Double:x" value overrides the opacity with x.
                foreach (DataProperty prop in proteinCategory.Properties)
                {
                    if (prop.Name.Contains("_reflectance"))
                    {
                        String description = prop.ToString();

                        Regex regex = new Regex("Double:(?<double>([0-9,.]+))");

                        Match m = regex.Match(description);

                        if (m.Success)
                        {
                            Group val = m.Groups["double"];

                            float d = 1.0f;

                            float.TryParse(val.Value, out d);

                            nwObject.Opacity = d;                            
                            nwObject.HasGeometry = true;
                            
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first request for a name returns the escaped name itself, and repeats get a counter
        /// suffix: "Wall", then "Wall - 2", then "Wall - 3". The counter is keyed by the escaped
        /// form, so names that differ only in removed characters share it.
        /// </summary>
        public string GetName(string name)
        {
            name = EscapeXMLEntities(name);

            if (m_oNamesList.ContainsKey(name))
            {
                m_oNamesList[name]++;
                string ret = name + " - " + m_oNamesList[name];
                return ret;
            }
            m_oNamesList.Add(name, 1);

            return name;
        }

        /// <summary>
        /// Writes one empty item element with name and value attributes. XmlWriter escapes the
        /// attribute text itself. EscapeXMLEntities only strips characters when that setting is on.
        /// </summary>
        protected void AddNewItem(XmlWriter xw, string definition, string value)
        {
            xw.WriteStartElement("item");
            xw.WriteAttributeString("name", EscapeXMLEntities(definition));
            xw.WriteAttributeString("value", EscapeXMLEntities(value));
            xw.WriteEndElement();
        }

        /// <summary>
        /// Builds a namespace element holding, for each non-null property category, a header item
        /// named after the category with an empty value, then one item per property. From the
        /// second category on, an empty item comes first as a separator. The result goes into the
        /// field as well as the return value, and that field is what callers read.
        /// </summary>
        protected string GenerateMetadata(ModelItem modelItem)
        {
            m_sMetadata = null;

            using (StringWriter stringWriter = new StringWriter())
            {
                int categoryCount = 0;

                XmlWriterSettings settings = new XmlWriterSettings();
                // Leaves out the XML declaration, so the string is a bare fragment suited to node
                // metadata.
                settings.OmitXmlDeclaration = true;

                using (XmlWriter xw = XmlWriter.Create(stringWriter, settings))
                {
                    xw.WriteStartElement("namespace");
                    xw.WriteAttributeString("name", "Mirilix Navisworks PDF Plugin");

                    foreach (PropertyCategory category in modelItem.PropertyCategories)
                    {
                        if (category != null)
                        {
                            string definition = string.Empty;
                            string value = string.Empty;
                            int count = 0;

                            if (categoryCount > 0)
                            {
                                this.AddNewItem(xw, string.Empty, string.Empty);
                            }
                            this.AddNewItem(xw, category.DisplayName, string.Empty);

                            foreach (DataProperty data in category.Properties)
                            {
                                if (data == null)
                                {
                                    continue;
                                }

                                definition = data.DisplayName;
                                try
                                {
                                    string dataType = data.Value.DataType.ToString();
                                    // Strips the data type prefix from the value text, so text of
                                    // the form "Type:value" keeps only "value". A property whose
                                    // value throws is skipped silently.
                                    value = data.Value.ToString().Replace(dataType + ":", "");
                                    this.AddNewItem(xw, definition, value);
                                    count++;
                                }
                                catch { }                                
                            }

                            ++categoryCount;
                        }
                    }

                    // Closes the namespace element. Disposing the writer at the end of the using
                    // block flushes it before stringWriter is read.
                    xw.WriteEndElement();
                }

                // With no property categories the field becomes an empty string, which every
                // consumer treats as nothing to attach.
                if (categoryCount == 0)
                {
                    m_sMetadata = string.Empty;
                }
                else
                {
                    m_sMetadata = stringWriter.ToString();
                }
            }

            return this.m_sMetadata;
        }

        /// <summary>
        /// Returns the input unchanged unless the RemoveCharacters setting is on. When it is, every
        /// character outside U+0000–U+007F is removed, so "Müller" becomes "Mller".
        /// </summary>
        protected string EscapeXMLEntities(string inputString)
        {
            ThreeDSettings settings = Get3DSettings();
            if(settings == null || settings.RemoveCharacters == false)
            {
                return inputString;
            }
            
            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, @"[^\u0000-\u007F]", "");
            return inputString;
        }

        /// <summary>
        /// Merges all of the object's meshes into one position list and one face list. An object
        /// with no vertices adds nothing to the file and does not advance the object counter.
        /// </summary>
        public void Insert3DObject(Navisworks3DObject obj, U3DFile u3d, String parentName)
        {
            if(obj == null)
            {
                return;
            }

            if (parentName != null)
            {
                parentName = EscapeXMLEntities(parentName);
            }

            List<U3DBaseFace> faces = new List<U3DBaseFace>();
            UInt32 startIndex = 0;
            List<BBVector3> Positions = new List<BBVector3>();

            foreach (Mesh mesh in obj.Meshes)
            {
                Positions.AddRange(mesh.Vertices);
                int count = mesh.Triangles.Count();

                for (int i = 0; i < count; ++i)
                {
                    MeshTriangle trig = mesh.Triangles[i];
                    U3DBaseCornerInfo[] corners = new U3DBaseCornerInfo[3];

                    corners[0] = new U3DBaseCornerInfo();
                    // Offsets indices by the vertices of the meshes before this one. If the first
                    // mesh has 4 vertices, a triangle (0,1,2) of the second becomes (4,5,6).
                    corners[0].PositionIndex = (UInt32)trig.C1Index + startIndex;
                    // Every corner uses normal index 0 and no texture coordinates.
                    corners[0].NormalIndex = 0;
                    corners[0].TextureCoordIndex = new UInt32[] { };

                    corners[1] = new U3DBaseCornerInfo();
                    corners[1].PositionIndex = (UInt32)trig.C2Index + startIndex;
                    corners[1].NormalIndex = 0; 
                    corners[1].TextureCoordIndex = new UInt32[] { };

                    corners[2] = new U3DBaseCornerInfo();
                    corners[2].PositionIndex = (UInt32)trig.C3Index + startIndex;
                    corners[2].NormalIndex = 0; 
                    corners[2].TextureCoordIndex = new UInt32[] { };

                    U3DBaseFace face = new U3DBaseFace(0, corners);
                    faces.Add(face);
                }

                startIndex += (UInt32)mesh.Vertices.Count;
            }            

            if (Positions.Count > 0)
            {
                String nodeName;
                String categoryName;
                // Both branches name the node the same way: the display name made unique by
                // GetName, or "objectN" when the name is empty.
                if (faces.Count == 0)
                {
                    nodeName = "object" + m_iObjCount;
                    if (!string.IsNullOrEmpty(obj.DisplayName))
                    {
                        nodeName = GetName(obj.DisplayName);
                    }                                    
                    categoryName = nodeName;
                }
                else
                {
                    nodeName = "object" + m_iObjCount;
                    if (!string.IsNullOrEmpty(obj.DisplayName))
                    {
                        nodeName = GetName(obj.DisplayName);
                    }
                    categoryName = nodeName;
                }

                //Create the model node                    
                U3DBlockModelNode modelNode = new U3DBlockModelNode(categoryName, nodeName);

                // Links the node to its category group with the object's centring translation.
                // Generate3DObjects later appends the global recentring to this matrix.
                U3DParentNode parentNode = new U3DParentNode(parentName, obj.TransformationMatrix);

                // Attaches metadata that Generate3DObjects prepared for this element just before,
                // then clears it.
                if (!string.IsNullOrEmpty(m_sMetadata))
                {
                    String metadataValue = m_sMetadata;

                    U3DMetaData metaData = new U3DMetaData(metadataValue);
                    modelNode.AddMetaData(metaData);

                    m_sMetadata = null;
                }

                modelNode.SetParentNode(parentNode);
                u3d.NodePalette.Add(categoryName, modelNode);

                //We see if we can reuse shader information. This is data that consumes quite some space.

                U3DBlockMaterialResource material = U3DBlockMaterialResource.GetDefault(null);
                // A material is built for every object, but it is only added to the file when its
                // colour and opacity key is new.
                material.SetName("material_" + m_iObjCount);
                
                if(!obj.HasGeometry)
                {
                    // An object without geometry gets a fixed bluish diffuse colour and keeps the
                    // default opacity.
                    material.DiffuseColor = new BBColor4(0.01f, 0.5f, 0.7f);
                }
                else
                {
                    float red = (float)obj.ActiveColor.R / 255.0f;
                    float green = (float)obj.ActiveColor.G / 255.0f;
                    float blue = (float)obj.ActiveColor.B / 255.0f;

                    material.DiffuseColor = new BBColor4(red, green, blue);
                    material.Opacity = obj.Opacity;
                }

                int shaderIndex = 0;

                // Equal colour and opacity give equal keys, so identical appearances reuse the
                // shader recorded for the first object that had them.
                String key2 = material.DiffuseColor.Red + "-" + material.DiffuseColor.Green + "-" + material.DiffuseColor.Blue + "-" + material.Opacity;

                if (!m_oMatterialDescription.ContainsKey(key2))
                {
                    // Takes the palette size minus one before the material is added. With one
                    // entry already present, the new shader is "shader_0", and the shading ID
                    // below becomes 1, the position the material takes once added.
                    shaderIndex = u3d.MaterialResourcePalette.Count - 1;
                    m_oMatterialDescription.Add(key2, shaderIndex);
                    u3d.MaterialResourcePalette.Add(material.Name, material);

                    U3DBlockLitTextureShader shader = U3DBlockLitTextureShader.GetDefault(null);
                    shader.SetName("shader_" + shaderIndex);
                    shader.SetMaterialName(material.Name);

                    u3d.LitTextureShaderResourcePalette.Add(shader.Name, shader);
                }
                else
                {
                    shaderIndex = m_oMatterialDescription[key2];                    
                }

                // Both branches give shaderIndex a value whose shader already exists under this
                // name.
                modelNode.SetShadingModifier("shader_" + shaderIndex, ShaderAttribFlags.None);

                ///Create the model mesh
                U3DBlockCLODMesh clodMesh = (U3DBlockCLODMesh)U3DBlockCLODMesh.GetDefault(null);
                clodMesh.SetName(nodeName);
                U3DShadingDescription shadingDesc = new U3DShadingDescription();

                //We add 1 to use a default shader always.
                shadingDesc.OriginalShadingID = (UInt32)shaderIndex + 1;

                clodMesh.AddShadingDescription(shadingDesc);

                // The continuation carries the merged positions and faces with no normals, vertex
                // colours or texture coordinates.
                clodMesh.AddContinuation(new U3DBlockCLODMeshContinuation(clodMesh, nodeName, Positions.ToArray(),                    
                    null, faces.ToArray(), new BBColor4[] { },
                    new BBColor4[] { }, new U3DTextureCoord[] { }));

                // The resource is keyed by the same unique name as the model node.
                u3d.ModelResourcePalette.Add(nodeName, clodMesh);

                m_iObjCount++;
            }    
        }
    
        /// <summary>
        /// Converts the elements into a COM selection and walks its paths, assuming they come back
        /// in element order. The same index reads the parent name, the metadata item and
        /// m_oElements. Returns false only when the user cancels.
        /// </summary>
        protected bool Generate3DObjects(U3DFile u3d, List<NavisworksElement> elements)
        {
            int objectCount = 0;
            int totalExportObjects = elements.Count;

            if(m_oCallback != null)
            {
                ((FormProgress)m_oCallback).Text = Mirilix.NavisworksPlugin2011.Properties.Resources.strGeneratingU3DObjects;
                ((FormProgress)m_oCallback).EnableTimer = false;
                m_oCallback.Begin(0, totalExportObjects);
                System.Windows.Forms.Application.DoEvents();
            }

            // Restarts object numbering and material sharing for this file.
            m_iObjCount = 0;

            m_oMatterialDescription = new Dictionary<string, int>();

            ModelItemCollection newCollection = new ModelItemCollection();

            foreach (NavisworksElement e in elements)
            {
                newCollection.Add(e.Item);
            }

            m_oElements = newCollection;
            InwOpSelection optSelection = ComApiBridge.ToInwOpSelection(newCollection);
            
            ThreeDSettings settings = Get3DSettings();

            // Starts as an inverted box (maximum corner above minimum), so the first union takes
            // the first object's bounds.
            BBBoundingBox bound = new BBBoundingBox(BBVector3.MaxValue, BBVector3.MinValue);

            int objectIndex = 0;
            foreach (InwOaPath3 path in optSelection.Paths())
            {
                // objectCount only advances inside the progress branch, so this periodic
                // collection after every 1000 objects happens only when a progress form is
                // attached.
                if(objectCount > 0 && objectCount % 1000 == 0)
                {
                    GC.Collect();
                }

                if (m_oCallback != null)
                {
                    if (((FormProgress)m_oCallback).DialogResult == DialogResult.Cancel)
                    {
                        ((FormProgress)m_oCallback).Result = 2;
                        return false;
                    }

                    string statusMessage = string.Format(Mirilix.NavisworksPlugin2011.Properties.Resources.strProcessingElements, ++objectCount, totalExportObjects, m_iObjCount);
                    m_oCallback.SetText(statusMessage);
                    m_oCallback.StepTo(objectCount);
                    System.Windows.Forms.Application.DoEvents();
                }

                String parentName = elements[objectIndex].ParentName;

                // Metadata is built just before the object is created, so Insert3DObject attaches
                // it to this element's model node.
                if(settings != null && settings.ExportProperties)
                {
                    ModelItem item = elements[objectIndex].Item;
                    this.GenerateMetadata(item);
               }

                Navisworks3DObject obj = Create3DObject(path, objectIndex++);               
                Insert3DObject(obj, u3d, parentName);                 
                bound.Union(obj.WorldBoundingBox);
            }


            // Appends a translation by the negated centre of all objects' bounds to every model
            // node's parent matrix, centring the whole export on the origin. A centre of
            // (100,50,0) shifts every object by (-100,-50,0).
            BBMatrix44 globalTranslationMatrix = BBMatrix44.Translation(-bound.Center);

            //We update the transformation of all the children nodes
            foreach (U3DBlockNode node in u3d.NodePalette.Values)
            {
                if (node is U3DBlockModelNode)
                {
                    foreach (U3DParentNode pnode in node.ParentNodes)
                    {
                        pnode.Matrix = pnode.Matrix * globalTranslationMatrix;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Recursively splits the tree into categories and exported elements, with categoryParent
        /// naming the enclosing category. Returns false only when the user cancels. Leaf items and
        /// items whose children are all shared become elements. Items with at least one singly-used
        /// child become categories and are searched further.
        /// </summary>
        protected bool ParseChildren(ModelItemCollection items, string categoryParent, ref ModelItemCollection newItems, ref List<NavisworksElement> elements)
        {
            if (items == null)
            {
                return true;
            }

            foreach (ModelItem modelItem in items)
            {
                // For a leaf, "face" and "face set" items (case-insensitive) with geometry are
                // added directly, without the duplicate check.
                if(modelItem.Children == null || modelItem.Children.First == null){
                    //This is an object with no descendants, lets add it as a new object
                    if(modelItem.ClassName.ToLower() == "face" || modelItem.ClassName.ToLower() == "face set")
                    {
                        if(modelItem.Geometry != null)
                        {                            
                            NavisworksElement element = new NavisworksElement();
                            element.ParentName = categoryParent;
                            element.Item = modelItem;
                            elements.Add(element);

                            continue;
                        }                        
                    } 

                    //If the object has no display name, use its parent instead, and add it if it was not added yet
                    ModelItem item = modelItem;
                    // An unnamed leaf is replaced by its parent. The parent is added only if it
                    // has a name and newItems did not already hold it, so sibling leaves yield one
                    // element.
                    if(string.IsNullOrEmpty(item.DisplayName) && item.Parent != null)
                    {
                        item = item.Parent;
                    }

                    if(!string.IsNullOrEmpty(item.DisplayName))
                    {
                        int previousCount = newItems.Count;
                        newItems.Add(item);
                        //If the object was added, lets add it to the list
                        if(previousCount != newItems.Count)
                        {
                            NavisworksElement element = new NavisworksElement();
                            element.ParentName = categoryParent;
                            element.Item = item;
                            elements.Add(element);
                        }
                    }
                    continue;
                }

                bool isCategory = false;

                //We check to see if at least one child is used by exactly one instance
                int childrenCount = modelItem.Children.Count();
                // Unnamed children with geometry are skipped. The instance count stops at 2, so it
                // only tells whether a child is used exactly once; a single such child makes the
                // item a category.
                foreach (ModelItem child in modelItem.Children)
                {
                    if (child.Geometry != null && string.IsNullOrEmpty(child.DisplayName))
                    {
                        continue;
                    }

                    int childrenIsUsedCount = 0;
                    foreach (ModelItem instance in child.Instances)
                    {
                        childrenIsUsedCount++;
                        if (childrenIsUsedCount > 1)
                        {                            
                            break;
                        }
                    }

                    if (childrenIsUsedCount != 1)
                    {
                        continue;
                    }
                    else
                    {
                        isCategory = true;
                        break;
                    }
                }

                //This means none of the children hasn't used geometry (all geometry is being used by at least another parent element)
                //We will add this element to the list
                if(!isCategory)
                {
                    int currentCount = newItems.Count;
                    newItems.Add(modelItem);

                    if (currentCount != newItems.Count)
                    {
                        NavisworksElement element = new NavisworksElement();
                        element.ParentName = categoryParent;
                        element.Item = modelItem;
                        elements.Add(element);
                    }
                    continue;
                }

                String displayName = modelItem.DisplayName;
                // An unnamed item with a single child adds no category and passes the enclosing
                // category's name down. Otherwise the name goes through GetName, which shares
                // counters with object names: a category and an object both called "Level 1"
                // become "Level 1" and "Level 1 - 2".
                if (string.IsNullOrEmpty(displayName) && childrenCount == 1)
                {
                    displayName = categoryParent;
                }
                else
                {
                    displayName = GetName(displayName);
                    if (!m_oCategories.ContainsKey(displayName))
                    {
                        NavisworksCategory category = new NavisworksCategory(displayName, categoryParent);
                        category.Item = modelItem;
                        m_oCategories.Add(displayName,category);                        
                    }
                }
                //we update the status in the status bar
                if (m_oCallback != null)
                {
                    if (((FormProgress)m_oCallback).DialogResult == DialogResult.Cancel)
                    {
                        ((FormProgress)m_oCallback).Result = 2;
                        return false;
                    }

                    string statusMessage = string.Format(Mirilix.NavisworksPlugin2011.Properties.Resources.strProcessingElement, displayName);
                    m_oCallback.SetText(statusMessage);
                    System.Windows.Forms.Application.DoEvents();
                }

                // Copies the children into a new collection so they can be passed to the recursive
                // call.
                ModelItemCollection childItems = new ModelItemCollection();

                foreach (ModelItem child in modelItem.Children)
                {
                    childItems.Add(child);
                }

                bool newresult = ParseChildren(childItems, displayName, ref newItems, ref elements);
                if(!newresult)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion
    }
}
