/*
 * Implements Revit's IExportContext to walk the active 3D view and write its elements into a U3D
 * file, which can then be turned into a PDF by an external converter process. Revit calls Start
 * first, then nested OnElementBegin, OnLinkBegin, OnMaterial, OnFaceBegin and OnElementEnd
 * callbacks. These store one ElementData per element in a dictionary keyed by link id and unique
 * id, while two parallel stacks track the nesting. Finish then builds category group nodes, adds
 * each element's geometry, camera view nodes and a sun light, and writes the file. Convert runs
 * the converter named in the registry, watches its output to tell whether it is still alive, and
 * opens the resulting PDF. An optional progress callback form receives text and progress updates
 * and is also polled for cancellation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Visual;
using Autodesk.Revit.UI;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Microsoft.Win32;
using ExportLoc = Mirilix.Plugin.Localization.CoreLoc.Translated;

namespace Mirilix.WelvoDor.U3D
{
	/// <summary>
    /// Exports the 3D model.
	/// </summary>
    public class ExportContextBase : IExportContext
    {
        /// <summary>
        /// Name of the registry value under REG_KEY_PLUGINS that RunConversion reads to get the
        /// converter executable path.
        /// </summary>
        public const string U3D2PDF_CONVERTER = "U3D2PDFCONVERTER";
        /// <summary>
        /// Opened under HKEY_LOCAL_MACHINE by RunConversion; the middle path segment comes from the
        /// brand's product year when the type is initialized.
        /// </summary>
        public static readonly string REG_KEY_PLUGINS = @"SOFTWARE\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins";
        public const string BREWERY_REG_KEY = @"Software\Mirilix Software\Brewery\V45\";
        public const string BREW_DEFAULT_OPENINVIEWER = "1";
        /// <summary>
        /// Set by the output reader thread on every line it reads and cleared by RunConversion
        /// before each ten-second wait, so its value after a wait tells whether a timeout is
        /// counted.
        /// </summary>
        private bool _responding; // used in detecting if the exporter is still connected to actual conversion process
        /// <summary>
        /// Type model nodes keyed by "element name - category name", holding the unique node name
        /// and the node; handed to each ElementData in AddMeshesToFile and read back afterwards, so
        /// the dictionary may be replaced there.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, U3DBlockModelNode>> _typeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
        /// <summary>
        /// Passed into ElementData and read back in the same way as _typeNodes.
        /// </summary>
        private Dictionary<string, int> _matterialDescription = new Dictionary<string, int>();

        /// <summary>
        /// Gathers every category name seen in OnElementBegin; ProcessU3DCategories turns them into
        /// group nodes.
        /// </summary>
        private readonly Revit3DCategorySet _categorySet = new Revit3DCategorySet();
        /// <summary>
        /// Occurrence counts of names already used for cameras, category groups and type nodes;
        /// GetUniqueName and AddTypeNode build " - n" suffixes from these counts.
        /// </summary>
        private readonly Dictionary<string, int> _namesList = new Dictionary<string, int>();

        private Process _u3D2PdfProcess;
        /// <summary>
        /// Camera-to-world matrix for the "Default" view node, built in Start from the active view.
        /// </summary>
        private BBMatrix44 _cameraToWorld = BBMatrix44.Identity;
        /// <summary>
        /// Home camera matrix; stays identity when the document has no home camera.
        /// </summary>
        private BBMatrix44 _cameraHome = BBMatrix44.Identity;
        /// <summary>
        /// Data for each visited element, keyed by (id of the link instance, or 0 in the host
        /// document; element unique id); Finish walks the values to emit geometry.
        /// </summary>
        private readonly Dictionary<KeyValuePair<long, string>, ElementData> _u3DData = new Dictionary<KeyValuePair<long, string>, ElementData>();
        /// <summary>
        /// Elements open between OnElementBegin and OnElementEnd, innermost on top.
        /// </summary>
        private readonly Stack<Element> _elements = new Stack<Element>();
        /// <summary>
        /// Keys into _u3DData pushed and popped in step with _elements, so Peek gives the current
        /// element's entry.
        /// </summary>
        private readonly Stack<KeyValuePair<long, string>> _elementsKey = new Stack<KeyValuePair<long, string>>();
        private bool _exportPolyLines = true;
        private bool _exportProperties = true;

        /// <summary>
        /// Used by AddTypeNode in place of an empty element name.
        /// </summary>
        public const string EMPTY_NAME = @" ";

        private readonly U3DFile _u3DFile;
        private readonly UIDocument _exportedDocument;
        /// <summary>
        /// Non-null only between OnLinkBegin and OnLinkEnd while linked models are exported;
        /// element ids are then resolved in this document instead of the host.
        /// </summary>
        private Document _currentLinkedDocument;
        private long _currentLinkId;
        /// <summary>
        /// Starts null; AddMeshesToFile hands it to each ElementData and keeps whatever comes back.
        /// </summary>
        private Dictionary<string, int> _elementNamesList;
        private ThreeDSettings _tDSettings;
        private View3D _activeView;
        /// <summary>
        /// Running object count, threaded through ElementData the same way as the names list.
        /// </summary>
        private int _objCount;

        /// <summary>
        /// Starts at 1 and becomes 2 once CheckCallbackCanceled sees a cancel.
        /// </summary>
        public int ExportResult { get; set; }
        private readonly string _fileName;
        private readonly bool _convertToPdf;
        private IProgressCallback _callback;
        private int _progressPercent;

        /// <summary>
        /// The name for the generic category
        /// </summary>
        public static string GenericCategory = ExportLoc.StrGenericCategory;

        /// <summary>
        /// Set only by CheckCallbackCanceled; once set, Finish returns immediately.
        /// </summary>
        private bool _isCanceled;

        public ExportContextBase(UIDocument doc, string fileName, bool convertToPdf, IProgressCallback callback)
        {
            // Feet per meter: 1 / (12 × 0.0254) = 1 / 0.3048 ≈ 3.2808, passed to the U3D file
            // together with the file source factory.
            const double ftMeterDivider = 1 / (12.0 * 0.0254); //ft: in: meter
            _u3DFile = new U3DFile(UtilitiesFactory.Worker.CreateFileSourceFactory(), ftMeterDivider);
            _exportedDocument = doc;
            _fileName = fileName;
            _convertToPdf = convertToPdf;
            _callback = callback;
            _isCanceled = false;
            _progressPercent = 0;
            ExportResult = 1;
        }

        /// <summary>
        /// Overload without a progress callback; every UI update and cancellation check is then
        /// skipped because _callback is null.
        /// </summary>
        public ExportContextBase(UIDocument doc, string fileName, bool convertToPdf)
            : this(doc, fileName, convertToPdf, null)
        {
        }

        /// <summary>
        /// Called from Finish after all geometry. Adds "Default" from _cameraToWorld and "Home"
        /// from _cameraHome, each registered in _namesList with count 0 so the view loop below does
        /// not add a view with the same name.
        /// </summary>
        public void ProcessViewNode()
        {
            string camName = "Default";
            var camNode = new U3DBlockViewNode(camName, @"camera_revit"); //referenced by animation block
            var pN = new U3DParentNode(@"", _cameraToWorld.Clone());
            camNode.SetParentNode(pN);
            _u3DFile.ViewNodePalette.Add(camName, camNode);
            _namesList.Add(camName, 0);

            string cam2Name = @"Home";
            var camNode2 = new U3DBlockViewNode(cam2Name, @"camera_revit"); //referenced by animation block
            var pN2 = new U3DParentNode(@"", _cameraHome.Clone());
            camNode2.SetParentNode(pN2);
            _u3DFile.ViewNodePalette.Add(cam2Name, camNode2);
            _namesList.Add(cam2Name, 0);

            // Extra cameras for other saved 3D views are added only when AddAdvanced3DViews is on.
            if (_tDSettings.AddAdvanced3DViews)
            {
                var collectorViews = new FilteredElementCollector(_exportedDocument.Document);
                collectorViews.OfClass(typeof(View3D));

                foreach (View3D view3D in collectorViews)
                {
                    string viewName = view3D.Name;

                    // Skips templates, perspective views, names already in _namesList (which by
                    // now also holds category and type names) and the active view, whose camera is
                    // already Default.
                    if (!view3D.IsTemplate && !view3D.IsPerspective && !(_namesList.Keys.Any(k => k == viewName)) && viewName != _activeView.Name)
                    {
                        var camNode3 = new U3DBlockViewNode(viewName, @"camera_revit"); //referenced by animation block

                        // The target is one unit along the forward direction from the eye; for a
                        // look-at matrix only the direction from eye to target matters.
                        var eye = new BBVector3(view3D.GetOrientation().EyePosition.X, view3D.GetOrientation().EyePosition.Y, view3D.GetOrientation().EyePosition.Z);
                        var target = eye + new BBVector3(view3D.GetOrientation().ForwardDirection.X, view3D.GetOrientation().ForwardDirection.Y, view3D.GetOrientation().ForwardDirection.Z);
                        var up = new BBVector3(view3D.UpDirection.X, view3D.UpDirection.Y, view3D.UpDirection.Z);
                        // As in Start, the look-at matrix is followed by a half-turn yaw and then
                        // inverted, giving the camera-to-world transform for the parent node.
                        BBMatrix44 mM = BBMatrix44.RotationYawPitchRoll(Math.PI, 0, 0);
                        var viewMatrix = BBMatrix44.LookAtLH(eye, target, up);
                        viewMatrix = viewMatrix * mM;
                        viewMatrix.Invert();
                        var pN3 = new U3DParentNode(@"", viewMatrix);

                        camNode3.SetParentNode(pN3);
                        _u3DFile.ViewNodePalette.Add(viewName, camNode3);
                        _namesList.Add(viewName, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Creates one group node per collected category, sorted with culture-aware string.Compare.
        /// Ordinary categories get names through GetUniqueName, which also records them in
        /// _namesList; the generic category is held back and appended last under its exact name.
        /// </summary>
        public void ProcessU3DCategories()
        {
            bool exportGenericCategory = false;
            var sortedCategories = _categorySet.Categories.Keys.ToList();

            // Sort alphabetically the Node Palette
            sortedCategories.Sort(string.Compare);

            ChangeTitle(
                ExportLoc.StrGenerateCategoriesProgress);

            // The callback is cast to FormProgress to turn off its timer, and the progress range
            // is set to the category count.
            if (_callback != null)
            {
                ((FormProgress)_callback).EnableTimer = false;
                _callback.Begin(0, sortedCategories.Count);
                Application.DoEvents();
            }
            foreach (string categoryName in sortedCategories)
            {
                Revit3DCategory category = _categorySet.Categories[categoryName];
                // Skipping the generic category here is what places its group after all others in
                // the palette.
                if (category.Name == GenericCategory)
                {
                    exportGenericCategory = true;
                    continue;
                }

                var group = new U3DBlockGroupNode(category.Name);
                string tempUniqueName = GetUniqueName(category.Name, null);
                _u3DFile.NodePalette.Add(tempUniqueName, group);
            }

            if (exportGenericCategory)
            {
                var group = new U3DBlockGroupNode(GenericCategory);
                _u3DFile.NodePalette.Add(GenericCategory, group);
            }
        }

        /// <summary>
        /// Sets the progress text and, optionally, the window caption. DoEvents pumps messages so
        /// the form repaints while the long export runs on the same thread.
        /// </summary>
        private void ChangeText(string text, bool andTitle)
        {
            if (_callback == null)
            {
                return;
            }

            _callback.SetText(text);

            if (andTitle)
            {
                ((Control)_callback).Text = text;
            }

            Application.DoEvents();
        }

        /// <summary>
        /// Caption-only counterpart of ChangeText; does nothing without a callback.
        /// </summary>
        private void ChangeTitle(string title)
        {
            if (_callback == null)
            {
                return;
            }

            ((Control)_callback).Text = title;

            Application.DoEvents();
        }

        /// <summary>
        /// Cancellation is read from the progress form's DialogResult. On Cancel it marks the
        /// export canceled and sets ExportResult to 2; without a callback it never reports a
        /// cancel.
        /// </summary>
        private bool CheckCallbackCanceled()
        {
            if (_callback == null)
            {
                return false;
            }

            if (((System.Windows.Forms.Form)_callback).DialogResult != DialogResult.Cancel)
            {
                return false;
            }

            _isCanceled = true;
            ExportResult = 2;
            return true;
        }

        /// <summary>
        /// Runs after Revit finishes the traversal, in this order: category groups, then each
        /// element's geometry, then cameras, then the sun light (project documents only), then
        /// writing. It does nothing once the export was canceled.
        /// </summary>
        public void Finish()
        {
            if (_isCanceled) return;

            ProcessU3DCategories();
            int progress = 1;
            var itemsCounter = 0;

            ChangeTitle(ExportLoc.StrCreateU3DFile);
            _callback?.Begin(0, _u3DData.Count);
            foreach (ElementData elementData in _u3DData.Values)
            {
                // Every fifth element checks for cancel and updates text and progress, which
                // starts at 1 and grows by 5. For 20 elements it steps to 6, 11, 16 and 21 at
                // items 0, 5, 10 and 15.
                if (itemsCounter % 5 == 0)
                {
                    if (_callback != null)
                    {
                        if (CheckCallbackCanceled())
                            return;

                        _callback.SetText(string.Format(ExportLoc.StrProcessingElement2, itemsCounter, _u3DData.Count));
                        progress += 5;
                        _callback.StepTo(progress);
                        Application.DoEvents();
                    }
                }

                AddMeshesToFile(elementData);
                itemsCounter++;
            }

            // Cameras come after the categories, so a view whose name is already used by a
            // category group or type node is left out.
            ProcessViewNode();

            // Family documents get no sun light.
            if (!_activeView.Document.IsFamilyDocument)
            {
                ApplySunSettings();
            }

            string u3dFileName = _fileName + @".u3d";

            // File.Delete does not throw for a missing file; other errors are ignored here, and a
            // real problem shows up when writing below.
            try
            {
                File.Delete(u3dFileName);
            }
            catch (Exception ex)
            {
                // ignore, will be handled below.
            }

            try
            {
                ChangeText(ExportLoc.StrSaveU3DFile, true);
                // When converting to PDF, the U3D goes to the ".u3d" side file that Convert later
                // passes to the converter; otherwise it is written straight to _fileName. A cancel
                // that arrives during the write is still recorded in ExportResult.
                _u3DFile.WriteToFile(_convertToPdf ? u3dFileName : _fileName);
                CheckCallbackCanceled();
            }
            catch
            {
                // Write failures set the callback's Result to -1; without a callback they are
                // dropped.
                if (_callback != null)
                {
                    _callback.Result = -1;
                }
            }
        }

        /// <summary>
        /// Adds a white directional light named "Sun" at intensity 1 inside a "Sun Group" group
        /// node, both placed in the node palette. Nothing is added when GetSunDirection clears
        /// exportLights.
        /// </summary>
        private void ApplySunSettings()
        {
            bool exportLights = true;
            XYZ sunDirection = GetSunDirection(_activeView, ref exportLights);

            if (!exportLights)
            {
                return;
            }

            const string lightName = @"Sun";
            var light = new U3DBlockLightNode(lightName, lightName);

            var resource = U3DBlockLightResource.GetDefault(_u3DFile);
            resource.LightType = U3DBlockLightResource.LightTypeEnum.Directional;
            resource.Color = new BBColor4(1.0f, 1.0f, 1.0f);
            resource.Intensity = 1;
            resource.Attenuation = new U3DLightAttenuation(light, 1, 0, 0);
            // Only M11, M22 and the third row are set, and the third row holds the sun direction.
            // Other entries keep what a new BBMatrix44 holds; the same matrix is used for the
            // group and for the light's parent node.
            BBMatrix44 newTransform = new BBMatrix44
                                          {
                                              M11 =  1, 
                                              M22 =  1, 
                                              M13 =  0, 
                                              M21 =  0, 
                                              M12 =  0,
                                              M31 =  sunDirection.X, 
                                              M32 =  sunDirection.Y, 
                                              M33 =  sunDirection.Z
                                          };

            resource.SetName(lightName);
            _u3DFile.LightResourcePalette.Add(lightName, resource);
            light.ResourceName = resource.Name;

            var groupName = lightName + @" Group";
            var pNode = new U3DParentNode(groupName);
            var group = new U3DBlockGroupNode(groupName, "", newTransform);
            light.SetParentNode(pNode);
            light.ParentNodes[0].Matrix = newTransform;
            _u3DFile.NodePalette.Add(groupName, group);
            _u3DFile.NodePalette.Add(light.Name, light);
        }

        /// <summary>
        /// Starts from +Y, tilts it up by the altitude about X, then turns it about Z by the
        /// azimuth. exportLights is cleared for lighting that is relative to the view.
        /// </summary>
        private XYZ GetSunDirection(Autodesk.Revit.DB.View view, ref bool exportLights)
        {
            SunAndShadowSettings settings = view.SunAndShadowSettings;
            ProjectLocation location = view.Document.ActiveProjectLocation;
            ProjectPosition pos = GetProjectPosition(location);
            XYZ yDirection = XYZ.BasisY;
            // Sun studies use the angles of the active frame; the Lighting type uses its fixed
            // Altitude and Azimuth instead.
            double frameAltitude = settings.GetFrameAltitude(settings.ActiveFrame);
            double frameAzimuth = settings.GetFrameAzimuth(settings.ActiveFrame);
            if (settings.SunAndShadowType == SunAndShadowType.Lighting)
            {
                frameAltitude = settings.Altitude;
                frameAzimuth = settings.Azimuth;
            }
            // The project position angle is added to the azimuth, so this needs GetProjectPosition
            // to return a position.
            frameAzimuth += pos.Angle;
            // Altitude 0 leaves (0, 1, 0); altitude π/2 turns it into (0, 0, 1), straight up.
            XYZ dir1 = Transform.CreateRotation(XYZ.BasisX, frameAltitude).OfVector(yDirection);
            // Rotating by 2π − azimuth turns clockwise: azimuth π/2 at altitude 0 maps (0, 1, 0)
            // to (1, 0, 0).
            double angle = Math.PI * 2 - frameAzimuth;
            XYZ result = Transform.CreateRotation(XYZ.BasisZ, angle).OfVector(dir1);
            if (settings.SunAndShadowType == SunAndShadowType.Lighting && settings.RelativeToView)
            {
                exportLights = false;
            }
            return result;
        }

        /// <summary>
        /// UseShellExecute opens the file with the program associated with its extension.
        /// </summary>
        protected void OpenPdfFile(string fileName)
        {
            var proc = new Process { StartInfo = { FileName = fileName, UseShellExecute = true } };
            proc.Start();
        }

        public bool IsCanceled()
        {
            return _isCanceled;
        }

        /// <summary>
        /// Revit calls this for each element, nested for elements inside others such as a link. The
        /// element is resolved in the linked document when inside a link, and its parent is the
        /// previous top of the stack. Element and key are pushed even when Skip is returned, so
        /// OnElementEnd can always pop them.
        /// </summary>
        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            Element element = _currentLinkedDocument == null ? _exportedDocument.Document.GetElement(elementId) : _currentLinkedDocument.GetElement(elementId);
            Element parentElement = _elements.Count > 0 ? _elements.Peek() : null;
            _elements.Push(element);

            // Elements without a category are filed under GenericCategory.
            string categoryName = element.Category != null ? element.Category.Name : GenericCategory;

            _categorySet.AddCategory(categoryName);

            // Passing true makes the metadata come from the element's type parameters, not its
            // instance parameters.
            string metadata = GenerateMetadata(element, true);
            var data = new ElementData
                        {
                            CategoryName = categoryName,
                            ParentId = parentElement != null ? Revit3DCategorySet.GetElementId(parentElement.Id) : 0,
                            Id = Revit3DCategorySet.GetElementId(element.Id),
                            Name = element.Name,
                            Metadata = metadata,
                            ExportedDocument = _exportedDocument,
                            ActiveView = _activeView,
                            Element = element,
                            UniqueId = element.UniqueId,
                            ParentUniqueId = parentElement != null ? parentElement.UniqueId : string.Empty,
                            CurrentDocument = _currentLinkedDocument
                        };

            if (_currentLinkedDocument != null)
            {
                data.ProcessingLinkedFiles = true;
            }

            // Host elements use 0 as the link part of the key.
            var key = new KeyValuePair<long, string>(0, element.UniqueId);
            if (_currentLinkedDocument != null)
            {
                // LINQ Last on a Stack enumerates from top to bottom, so this is the outermost
                // element still open, whose id becomes the link part of the key.
                _currentLinkId = Revit3DCategorySet.GetElementId(_elements.Last().Id);
                key = new KeyValuePair<long, string>(_currentLinkId, element.UniqueId);
            }
            var suffix = 1;
            // A repeated key gets " - n" appended to the already extended unique id: "u", then "u
            // - 1", then "u - 1 - 2".
            while (_u3DData.ContainsKey(key))
            {
                key = new KeyValuePair<long, string>(key.Key, key.Value + " - " + suffix++);
            }
            _elementsKey.Push(key);
            _u3DData[key] = data;

            // Every 50th entry checks for cancel and steps progress by 10, wrapping from 100 to 0:
            // 0 → 10 → … → 100 → 0.
            if (_u3DData.Count % 50 == 0)
            {
                if (CheckCallbackCanceled())
                    return RenderNodeAction.Skip;

                _progressPercent = _progressPercent == 100 ? 0 : _progressPercent + 10;

                _callback?.StepTo(_progressPercent);

                Application.DoEvents();
            }

            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// The key is popped before the parent lookup so Peek yields the parent's entry. The
        /// parent's DataTransform is put on the left of this element's, then ProcessFaces runs with
        /// the composed transform, and only then is the element popped.
        /// </summary>
        public void OnElementEnd(ElementId elementId)
        {
            ElementData elementData = GetCurrentElementData();
            // When no data exists for the key, both stacks are still popped to stay balanced.
            if (elementData == null)
            {
                _elements.Pop();
                _elementsKey.Pop();
                return;
            }

            _elementsKey.Pop();

            // ParentId 0 marks a top-level element, which keeps its own transform.
            if (elementData.ParentId != 0)
            {
                ElementData parentElementData = _u3DData[_elementsKey.Peek()];
                elementData.DataTransform = parentElementData.DataTransform.Multiply(elementData.DataTransform);
            }
            elementData.ProcessFaces();
            _elements.Pop();
        }

		/// <summary>
        /// Appends the mesh faces into the U3D data structure.
        /// </summary>
		/// <param name="elementData">The element Data.</param>
		private void AddMeshesToFile(ElementData elementData)
        {
            Element element = elementData.Element;
            var options = new Options();
            
            // Only top-level elements read geometry through the active view; nested elements use
            // options without a view.
            if (elementData.ParentId == 0)
            {
                options.View = _activeView;
            }
            
            if (element == null)
            {
                return;
            }

            GeometryElement ge = element.get_Geometry(options);
            GeometryElement geometryElement = null;
            if (ge != null)
            {
                // Geometry is taken through GetTransformed with the identity transform; a null at
                // either step ends processing for this element.
                geometryElement = ge.GetTransformed(Transform.Identity);
            }

            if (geometryElement == null)
            {
                return;
            }

            // IsGenericModel is set only when the element has a named category; otherwise it keeps
            // whatever ElementData already holds.
            if (element.Category?.Name != null)
            {
                elementData.IsGenericModel = element.Category.Id.Equals(new ElementId(BuiltInCategory.OST_GenericModel));
            }

            foreach (GeometryObject geoObject in geometryElement)
            {
                // Shared state is handed in before each geometry object and read back after, so
                // names, materials, object counts and type nodes carry across all elements. A
                // freshly loaded ThreeDSettings is created for each object.
                elementData.NamesList = _elementNamesList;
                elementData.MatterialDescription = _matterialDescription;
                elementData.ObjectCount = _objCount;
                elementData.CategorySet = _categorySet;
                elementData.TypeNodes = _typeNodes;
                elementData.TdSettings = new ThreeDSettings();
                elementData.TdSettings.Load();
                
                // Solids go to ProcessParts, meshes to Add3DObject, and polylines only when
                // polyline export is on; other kinds, such as GeometryInstance, are not handled in
                // this loop.
                if (geoObject is Solid)
                {
                    elementData.ProcessParts(element, geoObject, _u3DFile);
                }
                else if (geoObject is Mesh)
                {
                    elementData.Add3DObject(element, (Mesh)geoObject, _u3DFile, geoObject);
                }
                else if (geoObject is PolyLine && _exportPolyLines)
                {
                    elementData.Add3DObject(element, (PolyLine)geoObject, _u3DFile, geoObject);
                }

                _elementNamesList = elementData.NamesList;
                _matterialDescription = elementData.MatterialDescription;
                _objCount = elementData.ObjectCount;
 	            _typeNodes = elementData.TypeNodes;
            }
        }

        /// <summary>
        /// For a GeometryInstance, its symbol geometry is collected into one cached model, which is
        /// inserted at the end; plain meshes, solids and polylines are dispatched as in
        /// AddMeshesToFile.
        /// </summary>
        protected void ProcessGeoObject(Element element, U3DFile u3D, GeometryObject geoObject, ElementData elementData)
        {
            if (geoObject is GeometryInstance)
            {
                GeometryElement rootGeo = ((GeometryInstance)geoObject).SymbolGeometry;
                GeometryElement geoFamObject = null;
                if (rootGeo != null)
                {
                    geoFamObject = rootGeo.GetTransformed(Transform.Identity);
                }

                if (geoFamObject != null)
                {
                    Transform transform = ((GeometryInstance)geoObject).Transform;
                    // The element's DataTransform goes on the left of the instance transform; the
                    // resulting matrix is used only for instances nested one level down.
                    transform = elementData.DataTransform.Multiply(transform);
                    BBMatrix44 parentMa = GetTransformationMatrix(transform);
                    Revit3DObject cachedModel = null;

                    foreach (GeometryObject geo in geoFamObject)
                    {
                        if (geo is Mesh)
                        {
                            cachedModel = elementData.Add3DObject(element, (Mesh)geo, u3D, geoObject, cachedModel);
                        }
                        else if (geo is GeometryInstance)
                        {
                            // Geometry instance nested in a geometry instance. This happens when generic model
                            // objects are nested within a 3D family.
                            transform = ((GeometryInstance)geo).Transform;
                            transform = elementData.DataTransform.Multiply(transform);
                            BBMatrix44 parentMa2 = GetTransformationMatrix(transform);
                            parentMa2 *= parentMa;

                            GeometryElement inRootGeo = ((GeometryInstance)geo).SymbolGeometry;
                            GeometryElement inFamGeoObject = null;
                            if (inRootGeo != null)
                            {
                                inFamGeoObject = inRootGeo.GetTransformed(Transform.Identity);
                            }

                            if (inFamGeoObject != null)
                            {
                                foreach (GeometryObject inGeo in inFamGeoObject)
                                {
                                    if (inGeo is Mesh)
                                    {
                                        cachedModel = elementData.Add3DObject(element, (Mesh)inGeo, u3D, geo, cachedModel, parentMa2);
                                    }
                                    else if (inGeo is Solid)
                                    {
                                        cachedModel = elementData.Add3DObject(element, inGeo, u3D, geo, cachedModel);
                                    }
                                    else if (inGeo is GeometryInstance)
                                    {
                                        // Deeper instances go through RecurseElementParsing; any
                                        // exception there drops that branch and keeps the cached
                                        // model from before the call.
                                        try
                                        {
                                            cachedModel = elementData.RecurseElementParsing(inGeo as GeometryInstance, element, geo, u3D, cachedModel, parentMa2);
                                        }
                                        catch
                                        {
                                            // ignored
                                        }
                                    }
                                }
                            }
                        }
                        else if (geo is Solid)
                        {
                            cachedModel = elementData.Add3DObject(element, geo, u3D, geoObject, cachedModel);
                        }
                    }

                    // With more than one child the whole cached model is inserted; with exactly
                    // one, that child is detached and inserted alone; with none, nothing is
                    // inserted here.
                    if (cachedModel != null && cachedModel.Children.Count > 1)
                    {
                        elementData.Insert3DObject(u3D, cachedModel);
                        return;
                    }
                    if (cachedModel != null && cachedModel.Children.Count == 1)
                    {
                        cachedModel.Children[0].Parent = null;
                        elementData.Insert3DObject(u3D, cachedModel.Children[0]);
                        return;
                    }
                }
            }
            else
            {
                if (geoObject is Mesh)
                {
                    elementData.Add3DObject(element, (Mesh)geoObject, u3D, geoObject);
                }
                else if (geoObject is Solid)
                {
                    elementData.ProcessParts(element, geoObject, u3D);
                }
                else if (geoObject is PolyLine && _exportPolyLines)
                {
                    elementData.Add3DObject(element, (PolyLine)geoObject, u3D, geoObject);
                }
            }
        }

        /// <summary>
        /// Basis X, Y and Z fill rows 1 to 3 and the origin fills row 4, with the fourth column
        /// left from identity. A translation of (5, 0, 0) gives M41 = 5.
        /// </summary>
        protected BBMatrix44 GetTransformationMatrix(Transform transform)
        {
            var mm = BBMatrix44.Identity;
            mm.M11 = transform.BasisX.X;
            mm.M12 = transform.BasisX.Y;
            mm.M13 = transform.BasisX.Z;
            mm.M21 = transform.BasisY.X;
            mm.M22 = transform.BasisY.Y;
            mm.M23 = transform.BasisY.Z;
            mm.M31 = transform.BasisZ.X;
            mm.M32 = transform.BasisZ.Y;
            mm.M33 = transform.BasisZ.Z;
            mm.M41 = transform.Origin.X;
            mm.M42 = transform.Origin.Y;
            mm.M43 = transform.Origin.Z;

            return mm;
        }

        /// <summary>
        /// Each face is added to the current element's FaceMesh, which ProcessFaces uses in
        /// OnElementEnd.
        /// </summary>
        public RenderNodeAction OnFaceBegin(FaceNode node)
        {
            Autodesk.Revit.DB.Face face = node.GetFace();
            GetCurrentElementData().FaceMesh.Add(face);
            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// The face-end, instance, light, polymesh, RPC and view callbacks do no work; geometry
        /// comes from collected faces and from element geometry read in Finish.
        /// </summary>
        public void OnFaceEnd(FaceNode node)
        {
        }

        public RenderNodeAction OnInstanceBegin(InstanceNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public void OnInstanceEnd(InstanceNode node)
        {
        }

        public void OnLight(LightNode node)
        {
        }

        /// <summary>
        /// When linked models are off, Skip makes Revit leave out the link's contents. Otherwise
        /// the linked document is remembered for id lookups, and the link transform is appended to
        /// the current element's DataTransform.
        /// </summary>
        public RenderNodeAction OnLinkBegin(LinkNode node)
        {
            if (!_tDSettings.ExportLinkedModels)
            {
                return RenderNodeAction.Skip;
            }

            _currentLinkedDocument = node.GetDocument();
            ElementData elementData = GetCurrentElementData();
            if (elementData == null)
            {
                return RenderNodeAction.Proceed;
            }

            elementData.DataTransform = elementData.DataTransform.Multiply(node.GetTransform());
      
            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// Stack.Peek throws on an empty stack; a key with no entry yields null.
        /// </summary>
        private ElementData GetCurrentElementData()
        {
            _u3DData.TryGetValue(_elementsKey.Peek(), out var result);

            return result;
        }

        /// <summary>
        /// Mirrors OnLinkBegin: the linked document is cleared only when links were being exported.
        /// </summary>
        public void OnLinkEnd(LinkNode node)
        {
            if (!_tDSettings.ExportLinkedModels)
                return;
            
            _currentLinkedDocument = null;
        }

        /// <summary>
        /// Each material node appends one color, one transparency and one material, so the three
        /// lists grow together. The material is looked up in the element's own document, so it is
        /// null when the id does not resolve to a Material there.
        /// </summary>
        public void OnMaterial(MaterialNode node)
        {
            Color color = node.Color;
            double transparancy = node.Transparency;
            Element element = _elements.Peek();

            ElementData elementData = GetCurrentElementData();
            if (elementData == null)
            {
                return;
            }

            elementData.PartColor.Add(color);
            elementData.PartTransparency.Add(transparancy);
            Material material = element.Document.GetElement(node.MaterialId) as Material;
            elementData.PartMaterial.Add(material);
        }

        public void OnPolymesh(PolymeshTopology node)
        {
        }

        public void OnRPC(RPCNode node)
        {
        }

        public RenderNodeAction OnViewBegin(ViewNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public void OnViewEnd(ElementId elementId)
        {
        }

        /// <summary>
        /// Called by Revit before the traversal; returning false stops the export when the active
        /// view is not 3D. Loads the settings, sets the static escape flag, forces the section box
        /// on, builds the Default and Home camera matrices and prepares the progress form.
        /// </summary>
        public bool Start()
        {
            _tDSettings = new ThreeDSettings();
            _tDSettings.Load();
            _exportPolyLines = _tDSettings.ExportPolyLines;
            _exportProperties = _tDSettings.ExportProperties;

            if (_tDSettings == null || !_tDSettings.RemoveCharacters)
            {
                Revit3DObject.EscapeCharacters = false;
            }
            else
            {
                Revit3DObject.EscapeCharacters = true;
            }

            _activeView = _exportedDocument.ActiveView as View3D;
            if (_activeView == null)
            {
                return false;
            }

            // The section box is switched on here because GetSectionBox is read just below for the
            // camera distance.
            _activeView.IsSectionBoxActive = true;

            _cameraToWorld = BBMatrix44.Identity;

            var direction = new BBVector3(_activeView.ViewDirection.X, _activeView.ViewDirection.Y, _activeView.ViewDirection.Z);
            // t is the distance from the section box transform's origin to the eye; eye2 moves the
            // eye that far along ViewDirection, which points toward the viewer. With eye (0,0,10),
            // direction (0,0,1) and t = 5, eye2 is (0,0,15) and target (0,0,9).
            var t = (float)_activeView.GetSectionBox().Transform.Origin.DistanceTo(_activeView.GetOrientation().EyePosition);
            var eye = new BBVector3(_activeView.GetOrientation().EyePosition.X, _activeView.GetOrientation().EyePosition.Y, _activeView.GetOrientation().EyePosition.Z);

            var target = eye - direction;
            var eye2 = eye + direction * t;

            var up = new BBVector3(_activeView.UpDirection.X, _activeView.UpDirection.Y, _activeView.UpDirection.Z);
            // The half-turn yaw and the inversion match the steps used for the extra views in
            // ProcessViewNode.
            BBMatrix44 noZoomMatrix = BBMatrix44.RotationYawPitchRoll(Math.PI, 0, 0);

            _cameraToWorld = BBMatrix44.LookAtLH(eye2, target, up);
            _cameraToWorld = _cameraToWorld * noZoomMatrix;
            _cameraToWorld.Invert();

            HomeCamera homeCam = ViewNavigationToolSettings.GetViewNavigationToolSettings(_exportedDocument.Document).GetHomeCamera();
            // Without a home camera, _cameraHome keeps the identity matrix it was initialized
            // with.
            if (homeCam != null)
            {
                const double offset = 0;
                var hEye = new BBVector3(homeCam.EyePosition.X, homeCam.EyePosition.Y, homeCam.EyePosition.Z);
                var hCenter = new BBVector3(homeCam.Center.X, homeCam.Center.Y, homeCam.Center.Z);

                var hUp = new BBVector3(homeCam.UpDirection.X, homeCam.UpDirection.Y, homeCam.UpDirection.Z);
                var cameraMatrix = BBMatrix44.RotationYawPitchRoll(Math.PI, offset, offset);
                _cameraHome = BBMatrix44.LookAtLH(hEye, hCenter, hUp);
                _cameraHome = _cameraHome * cameraMatrix;
                _cameraHome.Invert();
            }

            ChangeText(ExportLoc.StrPreparingElements, true);

            // With a callback, it is cast to FormProgress, and the 0–100 range is the one
            // OnElementBegin steps through by 10.
            if (_callback == null)
            {
                return true;
            }

            ((FormProgress)_callback).EnableTimer = false;
            _callback.Begin(0, 100);
            Application.DoEvents();

            return true;
        }

        /// <summary>
        /// Writes parameters as item elements with name and value attributes inside one namespace
        /// element. Returns an empty string when properties are off, the element is null, no item
        /// was written, or any exception occurs.
        /// </summary>
        protected string GenerateMetadata(Element element, bool type = false)
        {
            string res = string.Empty;
            if (!_exportProperties || element == null)
            {
                return res;
            }

            try
            {
                using (var sw = new StringWriter())
                {
                    int pc = 0; // parameters counter
                    var settings = new XmlWriterSettings { OmitXmlDeclaration = true };
                    using (XmlWriter xw = XmlWriter.Create(sw, settings))
                    {
                        xw.WriteStartElement("namespace");
                        xw.WriteAttributeString("name", "Mirilix Revit PDF Plugin");

                        pc = type ? GenerateType(element, xw, pc) : GenerateInstance(element, xw, pc);

                        xw.WriteEndElement();
                    }

                    if (pc > 0)
                    {
                        res = sw.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            return res;
        }

        /// <summary>
        /// Reads the parameters of the element's type. Element-id values become the referenced
        /// element's name, or empty. Integer and double values use raw ToString, so doubles are in
        /// internal units and the current culture; other types use the display string, falling back
        /// to the raw string. Parameters without a named definition are skipped. Returns the
        /// updated count.
        /// </summary>
        private int GenerateType(Element element, XmlWriter xw, int pc)
        {
            ElementId typeElementId = element.GetTypeId();
            ElementType type = element.Document.GetElement(typeElementId) as ElementType;
            if (type != null && type.Parameters != null)
            {
                foreach (Parameter par in type.Parameters)
                {
                    string name = string.Empty;
                    if (par.Definition != null)
                    {
                        name = par.Definition.Name;
                    }

                    if (!string.IsNullOrEmpty(name))
                    {
                        string value = string.Empty;
                        if (par.StorageType == StorageType.ElementId)
                        {
                            Element el = element.Document.GetElement(par.AsElementId());
                            if (el != null)
                            {
                                value = el.Name;
                            }
                        }
                        else
                        {
                            if (par.StorageType == StorageType.Integer)
                            {
                                try
                                {
                                    value = par.AsInteger().ToString();
                                }
                                catch
                                {
                                    // ignored
                                }
                            }
                            else if (par.StorageType == StorageType.Double)
                            {
                                try
                                {
                                    value = par.AsDouble().ToString();
                                }
                                catch
                                {
                                    // ignored
                                }
                            }
                            else
                            {
                                value = par.AsValueString();
                                if (string.IsNullOrEmpty(value))
                                {
                                    value = par.AsString();
                                }
                            }
                        }

                        if (value == null)
                        {
                            value = string.Empty;
                        }

                        xw.WriteStartElement("item");
                        xw.WriteAttributeString("name", EscapeXmlEntities(name));
                        xw.WriteAttributeString("value", EscapeXmlEntities(value));
                        xw.WriteEndElement();
                        pc++;
                    }
                }
            }
            return pc;
        }

        /// <summary>
        /// Same as GenerateType but for instance parameters, with every non-id value read through
        /// AsValueString and then AsString. It then appends an element-id item, so the count is
        /// above zero whenever that item is written.
        /// </summary>
        private int GenerateInstance(Element element, XmlWriter xw, int pc)
        {
            ParameterSet parSet = element.Parameters;
            if (parSet != null)
            {
                foreach (Parameter par in parSet)
                {
                    string name = string.Empty;
                    if (par.Definition != null)
                    {
                        name = par.Definition.Name;
                    }

                    if (!string.IsNullOrEmpty(name))
                    {
                        string value = string.Empty;
                        if (par.StorageType == StorageType.ElementId)
                        {
                            Element el = element.Document.GetElement(par.AsElementId());
                            if (el != null)
                            {
                                value = el.Name;
                            }
                        }
                        else
                        {
                            value = par.AsValueString();
                            if (string.IsNullOrEmpty(value))
                            {
                                value = par.AsString();
                            }
                        }

                        if (value == null)
                        {
                            value = string.Empty;
                        }

                        xw.WriteStartElement("item");
                        xw.WriteAttributeString("name", EscapeXmlEntities(name));
                        xw.WriteAttributeString("value", EscapeXmlEntities(value));
                        xw.WriteEndElement();
                        pc++;
                    }
                }
            }

            try
            {
                //complementary metadata
                string name = ExportLoc.StrElementID;
                string value = Revit3DCategorySet.GetElementId(element.Id).ToString();
                xw.WriteStartElement("item");
                xw.WriteAttributeString("name", EscapeXmlEntities(name));
                xw.WriteAttributeString("value", EscapeXmlEntities(value));
                xw.WriteEndElement();
                pc++;
            }
            catch
            {
                //no parameter
            }
            return pc;
        }

        /// <summary>
        /// Expects Finish to have run with convertToPdf, because it reads the ".u3d" side file. On
        /// failure the U3D is deleted and false is returned; on success the PDF is opened and the
        /// U3D deleted, ignoring errors.
        /// </summary>
        public bool Convert()
        {
            string u3dFileName = _fileName + @".u3d";
            if (!RunConversion(u3dFileName, _fileName))
            {
                DeleteFile(u3dFileName);
                return false;
            }

            OpenPdfFile(_fileName);

            try
            {
                File.Delete(u3dFileName);
            }
            catch
            {
                // ignore. 
            }

            return true;
        }

        /// <summary>
        /// The converter path comes from the HKLM registry. A missing key leaves the path empty,
        /// Start then throws, and the catch returns false.
        /// </summary>
        public bool RunConversion(string inputU3DFileName, string outputPdfFileName)
        {
            try
            {
                string exePath = string.Empty;

                using (var regKeyPlugins = Registry.LocalMachine.OpenSubKey(REG_KEY_PLUGINS))
                {
                    if (regKeyPlugins != null)
                    {
                        exePath = (string)regKeyPlugins.GetValue(U3D2PDF_CONVERTER);
                    }
                }

                string inputFileName = SaveInput2Xml(inputU3DFileName, outputPdfFileName);

                _responding = true; // expect to be responding initially

                // The arguments are the host main window handle in decimal followed by the quoted
                // XML path, e.g. handle 1234 gives 1234 and then the quoted path.
                IntPtr hwnd = Process.GetCurrentProcess().MainWindowHandle;

                var exeArgs = new StringBuilder();
                exeArgs.Append(hwnd.ToInt64().ToString());
                exeArgs.Append(' ');
                exeArgs.Append('"');
                exeArgs.Append(inputFileName);
                exeArgs.Append('"');

                string arguments = exeArgs.ToString();

                var processStartInfo = new ProcessStartInfo(exePath, arguments)
                                           {
                                               RedirectStandardOutput = true,
                                               RedirectStandardInput = true,
                                               CreateNoWindow = true, 
                                               UseShellExecute = false
                                           };
                
                _u3D2PdfProcess = new Process { StartInfo = processStartInfo };

                _u3D2PdfProcess.Start();

                // A background thread drains standard output so the waits below do not block on
                // reading, and its reads mark the process as responding.
                var outputReader = new Thread(OutputDataReceiver) { IsBackground = true };
                outputReader.Start(_u3D2PdfProcess.StandardOutput);

                var timeouts = 0;
                // Each round waits up to ten seconds. A round that ends with the process alive and
                // silent counts a timeout, and any output or exit resets the count. Thirty silent
                // rounds in a row, about 300 seconds, kill the process and return false.
                while (!_u3D2PdfProcess.HasExited && timeouts < 30)
                {
                    _responding = false;
                    _u3D2PdfProcess.WaitForExit(10000);

                    // If no output has been received since the wait exit, incriment the timeouts
                    // Clear the timeouts if the process exited or the converter reported a progress
                    if (!_u3D2PdfProcess.HasExited && !_responding)
                    {
                        timeouts++;
                    }
                    else
                    {
                        timeouts = 0;
                    }
                }

                if (!_u3D2PdfProcess.HasExited && timeouts >= 30)
                {
                    _u3D2PdfProcess.Kill();
                    return false;
                }

                // Exit code -5 returns false and 0 or 1 return true; any other code throws into
                // the catch, which also returns false.
                var exitCode = _u3D2PdfProcess.ExitCode;
                if (exitCode == -5)
                {
                    return false;
                }

                if (exitCode == 0 || exitCode == 1)
                {
                    return true;
                }

                throw new Exception("Process failed");
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Reads lines until end of stream (null) or the exact line "end"; every read, including
        /// the last one, sets _responding.
        /// </summary>
        private void OutputDataReceiver(object pObject)
        {
            var rStream = pObject as StreamReader;
            if (rStream == null)
                return;

            var s = string.Empty;
            while (s != null && s.CompareTo("end") != 0)
            {
                s = rStream.ReadLine();
                _responding = true;
            }
        }

        /// <summary>
        /// Writes a small XML file holding both file names, each encoded by WebUtil.BBUrlEncode, at
        /// the temp name plus ".xml". GetTempFileName creates an empty file, which is deleted
        /// afterwards so only the ".xml" remains; returns its path.
        /// </summary>
        public string SaveInput2Xml(string inputU3DFileName, string outputPdfFileName)
        {
            string id = Path.GetTempFileName();
            string xmlDataName = id + ".xml";

            var sb = new StringBuilder();
            sb.Append("<Root>" + Environment.NewLine);
            sb.Append("<U3DFileName>" + WebUtil.BBUrlEncode(inputU3DFileName) + "</U3DFileName>" + Environment.NewLine);
            sb.Append("<PDFFileName>" + WebUtil.BBUrlEncode(outputPdfFileName) + "</PDFFileName>" + Environment.NewLine);
            sb.Append("</Root>");

            string xml = sb.ToString();
            File.WriteAllText(xmlDataName, xml);
            DeleteFile(id);
            return xmlDataName;
        }

        /// <summary>
        /// Errors are swallowed, so a locked or missing file leaves no trace.
        /// </summary>
        protected void DeleteFile(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Only when RemoveCharacters is set does it strip every character outside U+0020–U+007F,
        /// e.g. "Tür" becomes "Tr"; otherwise the input is returned unchanged.
        /// </summary>
        protected string EscapeXmlEntities(string inputString)
        {
            if (_tDSettings == null || !_tDSettings.RemoveCharacters)
            {
                return inputString;
            }

            inputString = Regex.Replace(inputString, "[^\\u0020-\\u007F]", "");

            return inputString;
        }

        /// <summary>
        /// Returns a unique name based on the initial name
        /// </summary>
        /// <param name="name">The initial name. Will be used as starting point for the unique name.</param>
        public string GetUniqueName(string name, ElementData element)
        {
            // Escaping comes first so the stored and returned names are in escaped form.
            name = EscapeXmlEntities(name);

            // With UseRevitID and an element, StrID and the element id are appended before the
            // uniqueness check.
            if (element != null && _tDSettings != null && _tDSettings.UseRevitID)
            {
                name = name + ExportLoc.StrID + element.Id;
            }

            // With UseRevitID off, "Walls" is stored with count 0 and returned as is, and the next
            // request returns "Walls - 1". With it on, or with no settings, the count starts at 1,
            // so the next request returns "Walls - 2".
            if (_namesList.ContainsKey(name))
            {
                _namesList[name]++;
                return name + " - " + _namesList[name];
            }

            var nameOccurrences = 1;

            if(_tDSettings != null && !_tDSettings.UseRevitID)
            {
                nameOccurrences = 0;
            }

            _namesList.Add(name, nameOccurrences);
            return name;
        }

        /// <summary>
        /// Looks up a type node by "name - category"; returns null when the dictionary is null or
        /// the key is absent.
        /// </summary>
        protected KeyValuePair<string, U3DBlockModelNode>? GetTypeNode(ElementData element)
        {
            if (_typeNodes == null)
            {
                return null;
            }

            string key = element.Name + " - " + element.CategoryName;
            if (!_typeNodes.ContainsKey(key))
            {
                return null;
            }

            return _typeNodes[key];
        }

        /// <summary>
        /// Creates a model node whose node and resource names are unique, using the same suffix
        /// rule as GetUniqueName but without escaping or an id suffix; an empty name becomes a
        /// single space. Dictionary.Add throws for an existing key, so GetTypeNode is the lookup to
        /// use before calling this.
        /// </summary>
        protected KeyValuePair<string, U3DBlockModelNode>? AddTypeNode(ElementData element)
        {
            if (_typeNodes == null)
            {
                _typeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
            }

            string key = element.Name + " - " + element.CategoryName;

            string name = element.Name;
            if (string.IsNullOrEmpty(name))
            {
                name = EMPTY_NAME;
            }

            string tempUniqueName;

            if (_namesList.ContainsKey(name))
            {
                _namesList[name]++;
                tempUniqueName = name + " - " + _namesList[name];
            }
            else
            {
                var nameOccurrences = 1;

                if (_tDSettings != null && !_tDSettings.UseRevitID)
                {
                    nameOccurrences = 0;
                }

                _namesList.Add(name, nameOccurrences);
                tempUniqueName = name;
            }

            var typeNode = new U3DBlockModelNode(tempUniqueName, tempUniqueName);

            var p = new KeyValuePair<string, U3DBlockModelNode>(tempUniqueName, typeNode);
            _typeNodes.Add(key, p);

            return p;
        }

        /// <summary>
        /// The base returns null; GetSunDirection reads Angle from the result, so sun export relies
        /// on a derived class returning a position.
        /// </summary>
        protected virtual ProjectPosition GetProjectPosition(ProjectLocation pLocation)
        {
            return null;
        }
    }
}
