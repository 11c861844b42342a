/*
 * Implements Revit's IExportContext to collect the elements of the active 3D view during a custom
 * export, write them as a U3D model and, if asked, convert that model to PDF with an external
 * converter. Revit calls Start, then OnElementBegin and OnElementEnd, OnLinkBegin and OnLinkEnd,
 * OnFaceBegin and OnMaterial as it walks the view. These callbacks push per-element records onto
 * two paired stacks and into a dictionary keyed by link id and UniqueId, combine link and parent
 * transforms, and gather faces and materials. Finish then builds category group nodes, turns each
 * record's geometry into meshes, adds cameras and a sun light, and saves the file. Convert
 * afterwards runs the converter named in the registry on the saved file, watches its output to see
 * that it is still alive, and opens the PDF.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using System.Threading;
using Application = System.Windows.Forms.Application;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.WelvoDor.Properties;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Windows.Utilities.UI;
using Microsoft.Win32;

namespace Mirilix.WelvoDor.U3D
{
    /// <summary>
    /// Holds all state for one export run. Nothing in the class clears its stacks, name counters or
    /// element dictionary, so each instance serves a single run from Start to Finish and then
    /// Convert.
    /// </summary>
    public class ExportContextBase : IExportContext
    {
        #region Constructors and Destructors

        /// <summary>
        /// The in-memory U3D model. Category, mesh, view and light stages all add palette entries
        /// to it, and Finish writes it to disk.
        /// </summary>
        private readonly U3DFile _u3DFile;
        /// <summary>
        /// HKLM subkey where RunConversion looks up the converter path under the value named
        /// U3D2PDF_CONVERTER. The path embeds the brand's product year and is built once, when the
        /// type is initialised.
        /// </summary>
        public static readonly string REG_KEY_PLUGINS = $@"SOFTWARE\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins";
        /// <summary>
        /// The constructor sets 1 and CheckCallbackCanceled sets 2 once a cancel is seen. No other
        /// code here writes it.
        /// </summary>
        public int ExportResult { get; set; }
        private readonly UIDocument _exportedDocument;
        /// <summary>
        /// Name of the registry value whose string becomes the converter executable passed to
        /// ProcessStartInfo.
        /// </summary>
        public const string U3D2PDF_CONVERTER = "U3D2PDFCONVERTER";
        public const string BREWERY_REG_KEY = @"Software\Mirilix Software\Brewery\V45\";
        public const string BREW_DEFAULT_OPENINVIEWER = "1";

        /// <summary>
        /// Creates a UWB Export Class, Specifically tailored towards Revit.
        /// Represents a view and the method which will be called when a mesh is generated.
        /// </summary>
        /// <param name="doc">Revit.UIDocument</param>
        /// <param name="fileName">File name for resulting file</param>
        /// <param name="convertToPdf">converts a U3D to PDF if necessary</param>
        /// <param name="callback">callback function</param>
        public ExportContextBase(UIDocument doc, string fileName, bool convertToPdf, IProgressCallback callback)
        {
            // The value is the number of feet in one metre (1 m ≈ 3.2808 ft), and Revit's internal
            // lengths are feet. U3DFile receives it as its unit factor.
            double convertInternalToMeters = 3.280839895013123; // conversion factor
            _u3DFile = new U3DFile(UtilitiesFactory.Worker.CreateFileSourceFactory(), convertInternalToMeters);
            _exportedDocument = doc;
            _fileName = fileName;
            _convertToPdf = convertToPdf;
            _callback = callback;
            // The run starts uncancelled with progress 0 and ExportResult 1. The callback may be
            // null, and every progress helper checks for that before casting it to FormProgress.
            _isCanceled = false;
            _progressPercent = 0;
            ExportResult = 1;
        }

        /// <summary>
        /// Export without a progress callback.
        /// </summary>
        public ExportContextBase(UIDocument doc, string fileName, bool convertToPdf)
            : this(doc, fileName, convertToPdf, null)
        {
        }

        /// <summary>
        /// Adds camera view nodes in this order: "Default" from the active camera built in Start,
        /// "Home" from the home camera, then one node per eligible saved 3D view if that setting is
        /// on. Start must already have run, because the camera matrices, settings and active view
        /// come from it. Each name is registered in _namesList with count 0, so a later
        /// GetUniqueName call on the same name gets a " - n" suffix.
        /// </summary>
        public void ProcessViewNode()
        {
            string viewName1 = "Default";
            var viewNode1 = new U3DBlockViewNode(viewName1, "camera_revit");
            viewNode1.SetParentNode(new U3DParentNode("", _cameraToWorld.Clone()));
            _u3DFile.ViewNodePalette.Add(viewName1, viewNode1);
            _namesList.Add(viewName1, 0);

            string viewName2 = "Home";
            var viewNode2 = new U3DBlockViewNode(viewName2, "camera_revit");
            viewNode2.SetParentNode(new U3DParentNode("", _cameraHome.Clone()));
            _u3DFile.ViewNodePalette.Add(viewName2, viewNode2);
            _namesList.Add(viewName2, 0);

            // Saved 3D views are added only when the AddAdvanced3DViews setting is on.
            if (_tDSettings.AddAdvanced3DViews)
            {
                var collector = new FilteredElementCollector(_exportedDocument.Document);
                collector.OfClass(typeof(View3D));
                foreach (View3D view3D in collector)
                {
                    var viewName = view3D.Name;

                    // Skips templates, perspective views, names already registered (including
                    // "Default" and "Home") and the active view. That way the palette and
                    // _namesList Add calls below never receive a name already in _namesList.
                    if (view3D.IsTemplate || view3D.IsPerspective || _namesList.Keys.Any(k => k == viewName) || viewName == _activeView.Name)
                        continue;

                    U3DBlockViewNode viewNode3 = new U3DBlockViewNode(viewName, "camera_revit");

                    // Prepare the base matrix
                    var eye3 = new BBVector3(view3D.GetOrientation().EyePosition.X, view3D.GetOrientation().EyePosition.Y, view3D.GetOrientation().EyePosition.Z);
                    // The LookAt target is the eye moved one unit along the forward direction,
                    // matching Start, where the active camera's target is computed as eye
                    // minus view direction.
                    var target = eye3 + new BBVector3(view3D.GetOrientation().ForwardDirection.X, view3D.GetOrientation().ForwardDirection.Y, view3D.GetOrientation().ForwardDirection.Z);
                    var up = new BBVector3(view3D.UpDirection.X, view3D.UpDirection.Y, view3D.UpDirection.Z);
                    // Built the same way as the active camera in Start: LookAtLH gives a
                    // left-handed world-to-view matrix, a half-turn about the yaw axis is applied
                    // after it, and the inverse becomes the node's camera-to-world placement.
                    var baseMatrix = BBMatrix44.RotationYawPitchRoll((float)Math.PI, 0, 0);
                    var lookAt3 = BBMatrix44.LookAtLH(eye3, target, up);
                    lookAt3 *= baseMatrix;
                    lookAt3.Invert();
                    viewNode3.SetParentNode(new U3DParentNode("", lookAt3));
                    _u3DFile.ViewNodePalette.Add(viewName, viewNode3);
                    _namesList.Add(viewName, 0);
                }
            }
        }

        #endregion

        #region Processing

        /// <summary>
        /// Creates one group node for each collected category, in order of string.Compare on the
        /// names. Each node is keyed through GetUniqueName, so a category that shares a name with
        /// something registered earlier gets a " - n" suffix. Finish calls this before any element
        /// mesh is added.
        /// </summary>
        public void ProcessU3DCategories()
        {
            bool genericNodeExists = false;
            List<string> sortedCategories = _categorySet.Categories.Keys.ToList();
            // string.Compare is culture-sensitive, so the node order follows the current culture's
            // sort rules.
            sortedCategories.Sort(string.Compare);

            ChangeTitle(Resources.StrGenerateCategoriesProgress);

            // Turns off the dialog timer and sets the bar range to the number of categories.
            // DoEvents pumps pending window messages so the dialog can repaint during this call.
            if (_callback != null)
            {
                ((FormProgress)_callback).EnableTimer = false;
                _callback.Begin(0, sortedCategories.Count);
                Application.DoEvents();
            }
            foreach (var search in sortedCategories)
            {
                var item = _categorySet.Categories[search];
                // The generic category is skipped inside the loop so that exactly one generic node
                // is made, after the loop, wherever its name would sort.
                if (item.Name == GenericCategory)
                {
                    genericNodeExists = true;
                    continue;
                }
                var node = new U3DBlockGroupNode(item.Name);
                var uniqueName = GetUniqueName(item.Name, null);
                _u3DFile.NodePalette.Add(uniqueName, node);
            }

            if (genericNodeExists)
            {
                var node = new U3DBlockGroupNode(GenericCategory);
                // Added under its plain name rather than through GetUniqueName, so it takes no
                // entry in _namesList and gets no suffix.
                _u3DFile.NodePalette.Add(GenericCategory, node);
            }
        }
        #endregion

        #region Update progress dialog

        /// <summary>
        /// Sets the dialog body text and, when andTitle is true, the window title as well. Does
        /// nothing without a callback.
        /// </summary>
        void ChangeText(string text, bool andTitle)
        {
            if (_callback != null)
            {
                ((FormProgress)_callback).SetText(text);
                if (andTitle)
                {
                ((FormProgress)_callback).Text = text;
            }
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Sets only the dialog window title. Does nothing without a callback.
        /// </summary>
        void ChangeTitle(string title)
        {
            if (_callback != null)
            {
                ((FormProgress)_callback).Text = title;
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Polls the dialog's DialogResult. When it is Cancel, sets _isCanceled and ExportResult 2
        /// for good and returns true. Revit reads the flag through IsCanceled, and Finish and
        /// OnElementBegin stop early on a true result.
        /// </summary>
        bool CheckCallbackCanceled()
        {
            if (_callback != null
                && ((FormProgress)_callback).DialogResult == DialogResult.Cancel)
            {
                _isCanceled = true;
                ExportResult = 2;
                return true;
            }
            return false;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Runs after Revit's traversal. It returns at once if the run was cancelled. Otherwise it
        /// builds category groups, turns every collected record into meshes in dictionary order,
        /// adds cameras and, for project documents only, the sun, and writes the file. The output
        /// goes to "&lt;_fileName&gt;.u3d" when PDF conversion is on, which is the name Convert
        /// later reads, and otherwise straight to _fileName.
        /// </summary>
        public void Finish()
        {
            if (_isCanceled)
            {
                return;
            }
             ProcessU3DCategories();

            var startProgress = 1;
            var progressCount = 0;

            ChangeTitle(Resources.StrCreateU3DFile);
            // Begin is called only when there is a callback, as the loop below also checks.
            _callback?.Begin(0, _u3DData.Count);

            // Cancellation and progress are handled only at element indices 0, 5, 10 and so on. A
            // cancel seen at one of these returns before anything is written.
            foreach (var elementData in _u3DData.Values)
            {
                if (progressCount % 5 == 0 && _callback != null)
                {
                    if (CheckCallbackCanceled())
                    {
                        return;
                    }
                    _callback.SetText(string.Format(Resources.StrProcessingElement2, progressCount, _u3DData.Count));

                    // Each check moves the bar 5 further, starting from 1, one step for each batch
                    // of five elements.
                    startProgress += 5;
                    _callback.StepTo(startProgress);

                    Application.DoEvents();
                }
                AddMeshesToFile(elementData);
                progressCount++;
            }

            // Cameras are added only after every element mesh and category group.
            ProcessViewNode();

            // Family documents get no sun light node. Project documents get one unless
            // GetSunDirection turns lights off.
            if (!_activeView.Document.IsFamilyDocument)
            {
                //apply toplights
                ApplySunSettings();
            }

            var tempFileName = _fileName + ".u3d";

            try
            {

                // Removes a leftover temporary U3D from an earlier run. Any error, such as a
                // locked file, is ignored.
                File.Delete(tempFileName);

            }
            catch (Exception)
            {
            }


            try
            {
                ChangeText(Resources.StrSaveU3DFile, true);

                // The temporary name is used only when a PDF will follow. Convert depends on that
                // exact "<_fileName>.u3d" path.
                _u3DFile.WriteToFile(_convertToPdf ? tempFileName : _fileName);

                // A cancel pressed during the save still sets ExportResult 2, even though the file
                // is already on disk.
                CheckCallbackCanceled();
            }
            catch
            {
                if (_callback != null)
                {
                    // A failure in the save is reported only through the callback's Result of -1.
                    // Without a callback it is silently dropped.
                    _callback.Result = -1;
                }
            }
        }

        /// <summary>
        /// Adds a white directional light named "Sun" with intensity 1 and constant attenuation (1,
        /// 0, 0). The light sits under a "Sun Group" node whose matrix carries the direction from
        /// GetSunDirection. When GetSunDirection clears exportLights, nothing at all is added.
        /// </summary>
        private void ApplySunSettings()
        {
            bool exportLights = true;
            var sunDirection = GetSunDirection(_activeView, ref exportLights);
            if (!exportLights)
            {
                return;
            }

            const string viewName = "Sun";
            var node = new U3DBlockLightNode(viewName, viewName);

            var light = U3DBlockLightResource.GetDefault(_u3DFile);
            light.LightType = U3DBlockLightResource.LightTypeEnum.Directional;
            light.Color = new BBColor4(1, 1, 1);
            light.Intensity = 1;
            light.Attenuation = new U3DLightAttenuation(node, 1.0f, 0.0f, 0.0f);
            
            // The matrix starts as default, so every entry is zero. Only the first two diagonal
            // entries are set to 1 and the third row is filled with the sun direction, so that row
            // is what orients the light.
            BBMatrix44 sunTransformation = default(BBMatrix44);
            sunTransformation.M11 = 1.0;
            sunTransformation.M22 = 1.0;
            sunTransformation.M13 = 0.0;
            sunTransformation.M21 = 0.0;
            sunTransformation.M12 = 0.0;
            sunTransformation.M31 = sunDirection.X;
            sunTransformation.M32 = sunDirection.Y;
            sunTransformation.M33 = sunDirection.Z;

            // The light resource is renamed "Sun" before it is stored, and the light node then
            // points at it through ResourceName.
            light.SetName(viewName);
            _u3DFile.LightResourcePalette.Add(viewName, light);

            node.ResourceName = light.Name;

            string groupNodeName = $"{viewName} Group";
            var parentNode = new U3DParentNode(groupNodeName);
            var blockGroupNode = new U3DBlockGroupNode(groupNodeName, "", sunTransformation);

            // The same matrix is placed both on the group node and on the light node's first
            // parent entry.
            node.SetParentNode(parentNode);
            node.ParentNodes[0].Matrix = sunTransformation;

            // The group node goes into the palette before the light node that names it as parent.
            _u3DFile.NodePalette.Add(groupNodeName, blockGroupNode);
            _u3DFile.NodePalette.Add(node.Name, node);
        }

        /// <summary>
        /// Returns the sun direction as a vector. It starts from +Y, tilts by the altitude about X,
        /// then turns about Z by 2π minus the azimuth, with the azimuth first shifted by the
        /// project position angle. exportLights is set to false for view-relative lighting, and
        /// then ApplySunSettings skips the light.
        /// </summary>
        private XYZ GetSunDirection(Autodesk.Revit.DB.View view, ref bool exportLights)
        {
            var settings = view.SunAndShadowSettings;
            var projectLocation = view.Document.ActiveProjectLocation;
            var projectPosition = GetProjectPosition(projectLocation);
            XYZ baseDirection = XYZ.BasisY;

            // Altitude and azimuth come from the active frame. For the Lighting type they are
            // replaced by the single fixed Altitude and Azimuth settings.
            var frame = settings.ActiveFrame;
            double frameAltitude = settings.GetFrameAltitude(frame);
            double frameAzimuth = settings.GetFrameAzimuth(frame);
            if (settings.SunAndShadowType == SunAndShadowType.Lighting)
            {
                frameAltitude = settings.Altitude;
                frameAzimuth = settings.Azimuth;
            }
            
            // The project position angle is added, so the azimuth follows the rotation of the
            // project's location. GetProjectPosition must return a position for this line.
            frameAzimuth = frameAzimuth + projectPosition.Angle;

            // For example, altitude π/2 turns (0,1,0) into (0,0,1), straight up. With altitude 0
            // and azimuth π/2, the Z turn by 3π/2 gives (1,0,0).
            var m1 = Transform.CreateRotation(XYZ.BasisX, frameAltitude);
            var dir1 = m1.OfVector(baseDirection);

            var m2 = Transform.CreateRotation(XYZ.BasisZ, (2 * Math.PI - frameAzimuth));
            var dir2 = m2.OfVector(dir1);

            // With view-relative Lighting the direction is still computed, but the flag tells the
            // caller to export no light.
            if (settings.SunAndShadowType == SunAndShadowType.Lighting && settings.RelativeToView)
            {
                exportLights = false;
            }

            return dir2;
        }       

        /// <summary>
        /// Launches the given file through Process.Start with only the file name set. Convert calls
        /// it only after a successful conversion.
        /// </summary>
        protected void OpenPdfFile(string fileName)
        {
            Process p = new Process { StartInfo = { FileName = fileName } };
            p.Start();
        }

        #endregion

        #region Virtual U3D Export IExportContext Interface

        /// <summary>
        /// Revit polls this during traversal. It becomes true only through CheckCallbackCanceled.
        /// </summary>
        public bool IsCanceled()
        {
            return _isCanceled;
        }

        /// <summary>
        /// Opens a record for each element Revit enters. It resolves the element in the host or the
        /// current linked document, records the enclosing element as parent, registers the category
        /// and gathers type metadata. It then stores the record under a unique key and pushes the
        /// element and key onto their stacks, which OnElementEnd pops.
        /// </summary>
        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            // Inside a link, element ids belong to the link document, so they are looked up there.
            Element element = _currentLinkedDocument == null ?
                _exportedDocument.Document.GetElement(elementId) :
                _currentLinkedDocument.GetElement(elementId);

            // The top of the stack before this push is the enclosing element, and it becomes the
            // parent. Root elements get ParentId 0 and an empty ParentUniqueId.
            Element parentElement = _elements.Count > 0 ?
                _elements.Peek() :
                null;

            _elements.Push(element);

            // Elements without a category are filed under GenericCategory.
            String categoryName = element.Category != null ?
                element.Category.Name :
                GenericCategory;

            _categorySet.AddCategory(categoryName);

            // true selects type parameters rather than instance parameters for the metadata.
            var metadata = GenerateMetadata(element, true);

            ElementData elemData = new ElementData()
            {
                CategoryName = categoryName,
                ParentId = parentElement != null ? parentElement.Id.IntegerValue : 0,
                Id = element.Id.IntegerValue,
                Name = element.Name,
                Metadata = metadata,
                ExportedDocument = _exportedDocument,
                ActiveView = _activeView,
                Element = element,
                UniqueId = element.UniqueId,
                ParentUniqueId = parentElement != null ? parentElement.UniqueId : "",
                CurrentDocument = _currentLinkedDocument
            };
            if (_currentLinkedDocument != null)
            {
                elemData.ProcessingLinkedFiles = true;
            }

            // The key is (0, UniqueId) in the host and (outer element id, UniqueId) inside a link.
            // The same UniqueId reached through two different outer elements therefore gives two
            // keys.
            KeyValuePair<int, string> id = new KeyValuePair<int, string>(0, element.UniqueId);
            if (_currentLinkedDocument != null)
            {
                // LINQ Last on a Stack enumerates from top to bottom, so this is the bottom entry:
                // the outermost element still open.
                _currentLinkId = _elements.Last().Id.IntegerValue;
                id = new KeyValuePair<int, string>(_currentLinkId, element.UniqueId);
            }

            // Suffixes are added until the key is free. If "abc" is taken the key becomes "abc -
            // 1", and if that is taken too it becomes "abc - 1 - 2", because each pass appends to
            // the previous value.
            var id2 = 1;
            while (_u3DData.ContainsKey(id))
            {
                id = new KeyValuePair<int, string>(id.Key, id.Value + " - " + id2++);
            }

            // The key stack and the element stack are pushed together, so their tops always
            // describe the same element.
            _elementsKey.Push(id);
            _u3DData[id] = elemData;

            // Every 50th record checks for a cancel, which returns Skip, and moves the bar by 10
            // within the 0–100 range set in Start. After 500 records the bar reads 100, and at 550
            // it wraps back to 0.
            if (_u3DData.Count % 50 == 0)
            {
                if (CheckCallbackCanceled())
                {
                    return RenderNodeAction.Skip;
                }
                _progressPercent = _progressPercent == 100 ? 0 : _progressPercent + 10;
                _callback?.StepTo(_progressPercent);
                Application.DoEvents();
            }
            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// Closes the current record. It pops the record's key, combines its transform with the
        /// parent's, processes the faces collected for it, and then pops the element.
        /// </summary>
        public void OnElementEnd(ElementId elementId)
        {
            var data = GetCurrentElementData();
            // With no record found, both stacks are still popped so they stay balanced for the
            // next element.
            if (data == null)
            {
                _elements.Pop();
                _elementsKey.Pop();
                return;
            }
            _elementsKey.Pop();

            // Root records keep their own transform. A child's transform is multiplied on the left
            // by its parent's, whose key is on top of the stack after the pop above, so nested
            // transforms build up from the outside in.
            if (data.ParentId != 0)
            {
                var parentId = _elementsKey.Peek();
                var parentData = _u3DData[parentId];
                data.DataTransform = parentData.DataTransform*data.DataTransform;
            }
            // Faces added by OnFaceBegin are processed only now, after the transform is final.
            data.ProcessFaces();
            _elements.Pop();
        }

        /// <summary>
        /// Takes the element's geometry and routes each geometry object to the record's mesh
        /// builders. Around each object it hands the run-wide name counters, material descriptions,
        /// object count and type nodes to the record, then copies them back. This is how that
        /// shared state carries from one element to the next.
        /// </summary>
        private void AddMeshesToFile(ElementData elementData)
        {
            Element element = elementData.Element;
           
            var options = new Options();
            // Only root elements have their geometry read in the context of the active view.
            // Nested elements use default Options.
            if (elementData.ParentId == 0)
            {
                // Only root elements.
                options.View = _activeView;
            }

            if (element == null)
                return;

            GeometryElement geometryElement = element.get_Geometry(options);
            GeometryElement transformGeometryElement = null;
            if (geometryElement != null)
            {
                // If GetTransformed yields null, the element has no geometry to export and the
                // method returns.
                transformGeometryElement = geometryElement.GetTransformed(Transform.Identity);
            }
            if (transformGeometryElement == null)
            {
                return;
            }

            if (element.Category?.Name != null)
            {
                // IsGenericModel is set only for elements that have a named category. Otherwise it
                // keeps its existing value.
                elementData.IsGenericModel = element.Category.Id.Equals(new ElementId(BuiltInCategory.OST_GenericModel));
            }

            foreach (GeometryObject geoObject in transformGeometryElement)
            {
                elementData.NamesList = _elementNamesList;
                elementData.MatterialDescription = _matterialDescription;
                elementData.ObjectCount = _objCount;
                elementData.CategorySet = _categorySet;
                elementData.TypeNodes = _typeNodes;
                // A fresh ThreeDSettings is loaded for every geometry object.
                elementData.TdSettings = new ThreeDSettings();
                elementData.TdSettings.Load();
                // solid types (polyMesh < solid < instance < mesh < poly line)
                if (geoObject is Solid)
                {
                    // Solids go to ProcessParts, and meshes and enabled polylines go to
                    // Add3DObject. Other object kinds, GeometryInstance among them, add nothing on
                    // this path.
                    elementData.ProcessParts(element, geoObject, _u3DFile);
                }
                else if (geoObject is Mesh)
                {
                    elementData.Add3DObject(element, (Mesh)geoObject, _u3DFile, geoObject, null);
                }
                else if (geoObject is PolyLine && _exportPolyLines)
                {
                    elementData.Add3DObject(element, (PolyLine)geoObject, _u3DFile, geoObject);
                }

                // Copies the accumulators back so the next object and the next element keep
                // counting from the updated values.
                _elementNamesList = elementData.NamesList;
                _matterialDescription = elementData.MatterialDescription;
                _objCount = elementData.ObjectCount;
                _typeNodes = elementData.TypeNodes;
            }
        }

        /// <summary>
        /// Converts one geometry object for an element. Meshes, solids and polylines go straight to
        /// the record's builders. A GeometryInstance is expanded through its symbol geometry, one
        /// explicit nested level and recursion below that, with the pieces gathered under a parent
        /// object that is inserted once at the end.
        /// </summary>
        protected void ProcessGeoObject(Element element, U3DFile u3D, GeometryObject geoObject, ElementData elementData)
        {
            if (geoObject is GeometryInstance)
            {
                #region transform from SymbolGeometry
                GeometryElement symbolGeometry = ((GeometryInstance)geoObject).SymbolGeometry;
                GeometryElement transformGeometryElement = null;
                if (symbolGeometry != null)
                {
                    transformGeometryElement = symbolGeometry.GetTransformed(Transform.Identity);
                }
                if (transformGeometryElement != null)
                {
                    #region Get data from transform
                    // The instance transform is put behind the record's accumulated DataTransform,
                    // which holds the link and parent transforms, and then converted to matrix
                    // form.
                    Transform transform = ((GeometryInstance)geoObject).Transform;
                    transform = elementData.DataTransform.Multiply(transform);
                    BBMatrix44 bbTransform = GetTransformationMatrix(transform);
                    #endregion

                    // Each Add3DObject call receives the parentObject left by the previous call,
                    // and its return value replaces it. The pieces of this instance are chained
                    // through one object whose Children are examined after the loop.
                    Revit3DObject parentObject = null;
                    foreach (GeometryObject geoObjectNew in transformGeometryElement)
                    {
                        if (geoObjectNew is Mesh)
                        {
                            parentObject = elementData.Add3DObject(element, (Mesh)geoObjectNew, u3D, geoObject, parentObject);
                        }
                        else if (geoObjectNew is GeometryInstance)
                        {
                            #region Process nested GeometryInstances

                            Transform localTransform = ((GeometryInstance)geoObjectNew).Transform;
                            BBMatrix44 localbbTransform = GetTransformationMatrix(localTransform);
                            // Under the row-vector convention of GetTransformationMatrix, local
                            // times outer applies the nested instance's transform first and the
                            // enclosing one second.
                            localbbTransform *= bbTransform;

                            GeometryElement localSymbolGeometry = ((GeometryInstance)geoObjectNew).SymbolGeometry;
                            GeometryElement localTransformGeometryElement = null;
                            if (localSymbolGeometry != null)
                            {
                                localTransformGeometryElement = localSymbolGeometry.GetTransformed(Transform.Identity);
                            }

                            if (localTransformGeometryElement != null)
                            {
                                foreach (GeometryObject geoObjectLocal in localTransformGeometryElement)
                                {
                                    if (geoObjectLocal is Mesh)
                                    {
                                        parentObject = elementData.Add3DObject(element, (Mesh) geoObjectLocal, u3D, geoObjectNew, parentObject, localbbTransform);
                                    }
                                    else if (geoObjectLocal is Solid)
                                    {
                                        parentObject = elementData.Add3DObject(element, geoObjectLocal, u3D, geoObjectNew, parentObject);
                                    }
                                    else if (geoObjectLocal is GeometryInstance)
                                    {
                                        /* Recursion of instances. */
                                        try
                                        {
                                            // Deeper levels are handled by RecurseElementParsing
                                            // with the combined nested matrix. An exception from
                                            // this call skips that branch and keeps any parent
                                            // already built.
                                            parentObject = elementData.RecurseElementParsing(
                                                geoObjectLocal as GeometryInstance, element, geoObjectNew, u3D,
                                                parentObject, localbbTransform);
                                        }
                                        catch (Exception)
                                        {
                                            // Adding nested U3D Meshes can cause an exception, ignore this exception
                                        }
                                    }
                                }
                            }

                            #endregion
                        }
                        else if (geoObjectNew is Solid)
                        {
                            parentObject = elementData.Add3DObject(element, geoObjectNew, u3D, geoObject, parentObject);
                        }
                    }
                    // Several children are inserted under their parent. A single child is detached
                    // and inserted alone, so no one-child wrapper appears. With no parent object,
                    // nothing is inserted.
                    if (parentObject != null && parentObject.Children.Count > 1)
                    {
                        elementData.Insert3DObject(u3D, parentObject, null);
                    }
                    else if (parentObject != null && parentObject.Children.Count == 1)
                    {
                        parentObject.Children[0].Parent = null;
                        elementData.Insert3DObject(u3D, parentObject.Children[0], null);
                    }
                }
                #endregion
            }
            else if (geoObject is Mesh)
            {
                elementData.Add3DObject(element, (Mesh)geoObject, u3D, geoObject, null);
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

        /// <summary>
        /// Copies a Revit Transform into a row-vector matrix: BasisX, BasisY and BasisZ fill rows
        /// 1–3 and Origin fills row 4, with the last column left as in Identity. For example, an
        /// identity basis with origin (5,0,0) maps the point (1,2,3) to (6,2,3).
        /// </summary>
        protected BBMatrix44 GetTransformationMatrix(Transform transform)
        {
            var bbTransform = BBMatrix44.Identity;
            bbTransform.M11 = transform.BasisX.X;
            bbTransform.M12 = transform.BasisX.Y;
            bbTransform.M13 = transform.BasisX.Z;

            bbTransform.M21 = transform.BasisY.X;
            bbTransform.M22 = transform.BasisY.Y;
            bbTransform.M23 = transform.BasisY.Z;

            bbTransform.M31 = transform.BasisZ.X;
            bbTransform.M32 = transform.BasisZ.Y;
            bbTransform.M33 = transform.BasisZ.Z;

            bbTransform.M41 = transform.Origin.X;
            bbTransform.M42 = transform.Origin.Y;
            bbTransform.M43 = transform.Origin.Z;

            return bbTransform;
        }

        /// <summary>
        /// Records each face on the current element's FaceMesh for OnElementEnd to process. An
        /// element record must be open when this is called.
        /// </summary>
        public RenderNodeAction OnFaceBegin(FaceNode node)
        {
            Face face = node.GetFace();

            ElementData elemData = GetCurrentElementData();
            elemData.FaceMesh.Add(face);
            return RenderNodeAction.Proceed;
        }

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
        /// Decides whether Revit enters a linked model. When entering, the link document becomes
        /// the lookup source for the elements that follow, and the link transform is multiplied
        /// onto the current record's transform.
        /// </summary>
        public RenderNodeAction OnLinkBegin(LinkNode node)
        {
            if (!_tDSettings.ExportLinkedModels)
            {
                return RenderNodeAction.Skip;
            }
            // Set before the transform step, so the following OnElementBegin calls resolve ids in
            // the link.
            _currentLinkedDocument = node.GetDocument();

            var data = GetCurrentElementData();
            if (data == null)
            {
                return RenderNodeAction.Proceed;
            }
            // The link transform is applied after the element's existing transform, so the link's
            // geometry lands in host coordinates.
            data.DataTransform = data.DataTransform.Multiply(node.GetTransform());

            return RenderNodeAction.Proceed;
        }

        /// <summary>
        /// Looks up the record whose key is on top of the key stack, returning null if that key has
        /// no record. Stack.Peek throws InvalidOperationException on an empty stack, so this needs
        /// an open element.
        /// </summary>
        private ElementData GetCurrentElementData()
        {
            ElementData elemData;
            _u3DData.TryGetValue(_elementsKey.Peek(), out elemData);
            return elemData;
        }

        public void OnLinkEnd(LinkNode node)
        {
            // Cleared only when linked models are exported, which matches OnLinkBegin setting it
            // only in that case.
            if (_tDSettings.ExportLinkedModels)
            {
                _currentLinkedDocument = null;
            }
        }

        /// <summary>
        /// Appends the material's colour, transparency and Material element to three lists on the
        /// current record. All three are appended together, so the same index refers to the same
        /// material. If MaterialId does not resolve to a Material, a null is appended to keep the
        /// lists aligned.
        /// </summary>
        public void OnMaterial(MaterialNode node)
        {
            /* This reads an RGB value between 0  and 255. */
            Autodesk.Revit.DB.Color color = node.Color;
            double transparency = node.Transparency;

            var element = _elements.Peek();
            var data = GetCurrentElementData();
            if (data == null)
            {
                return;
            }

            data.PartColor.Add(color);
            data.PartTransparency.Add(transparency);

            // The element's own document is used, so materials inside a linked model resolve in
            // that link.
            Material partMaterial = element.Document.GetElement(node.MaterialId) as Material;
            data.PartMaterial.Add(partMaterial);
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
        /// Prepares the export. It loads the settings, including the static escape flag, and
        /// requires the active view to be a View3D, returning false otherwise so that Revit does
        /// not export. It then builds the active and home camera matrices and resets the progress
        /// bar to the range 0–100.
        /// </summary>
        public bool Start()
        {
            _tDSettings = new ThreeDSettings();
            _tDSettings.Load();

            _exportPolyLines = _tDSettings.ExportPolyLines;
            _exportProperties = _tDSettings.ExportProperties;

            // EscapeCharacters is static, so it applies to every Revit3DObject in the process and
            // not only to this export.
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
            // Turns on the active view's section box. The origin of that box is the distance
            // reference used below.
            _activeView.IsSectionBoxActive = true;

            _cameraToWorld = BBMatrix44.Identity;
            var viewDirection = new BBVector3(_activeView.ViewDirection.X, _activeView.ViewDirection.Y,
                _activeView.ViewDirection.Z);

            BoundingBoxXYZ boundingBoxXYZ = _activeView.GetSectionBox();
            XYZ origin = boundingBoxXYZ.Transform.Origin;
            // The distance from the section box origin to the eye decides how far the exported
            // camera is pulled back.
            var distance = (float)origin.DistanceTo(_activeView.GetOrientation().EyePosition);

            var eyePosition = new BBVector3(
                _activeView.GetOrientation().EyePosition.X, _activeView.GetOrientation().EyePosition.Y,
                _activeView.GetOrientation().EyePosition.Z);

            // For example, with eye (0,0,10), view direction (0,0,1) and distance 10, the target
            // is (0,0,9) and the eye moves to (0,0,20). The target is one unit behind the eye and
            // the eye moves the opposite way.
            var target = eyePosition - viewDirection;
            var eye = eyePosition + viewDirection * distance;

            var upDirection = new BBVector3(_activeView.UpDirection.X, _activeView.UpDirection.Y,
                _activeView.UpDirection.Z);

            var baseMatrix = BBMatrix44.RotationYawPitchRoll((float)Math.PI, 0, 0);

            _cameraToWorld = BBMatrix44.LookAtLH(eye, target, upDirection);
            _cameraToWorld *= baseMatrix;
            // Inverting the view matrix gives the camera-to-world matrix that ProcessViewNode
            // hands to the "Default" node.
            _cameraToWorld.Invert();

            var viewNavigationSettings = ViewNavigationToolSettings.GetViewNavigationToolSettings(_exportedDocument.Document);
            var homeCamera = viewNavigationSettings.GetHomeCamera();
            // Without a home camera, _cameraHome stays Identity and the "Home" node gets that
            // matrix.
            if (homeCamera != null)
            {
                var eyeHomeCamera = new BBVector3(
                    homeCamera.EyePosition.X, homeCamera.EyePosition.Y, homeCamera.EyePosition.Z);

                var targetHomeCamera = new BBVector3(
                    homeCamera.Center.X, homeCamera.Center.Y, homeCamera.Center.Z);

                var upHomeCamera = new BBVector3(homeCamera.UpDirection.X, homeCamera.UpDirection.Y, homeCamera.UpDirection.Z);

                var baseMatrixHomeCamera = BBMatrix44.RotationYawPitchRoll((float)Math.PI, 0, 0);

                _cameraHome = BBMatrix44.LookAtLH(eyeHomeCamera, targetHomeCamera, upHomeCamera);
                _cameraHome *= baseMatrixHomeCamera;
                _cameraHome.Invert();
            }


            ChangeText(Resources.StrPreparingElements, true);
            // Without a dialog there is nothing to reset, so export proceeds at once.
            if (_callback == null)
            {
                return true;
            }

            ((FormProgress)_callback).EnableTimer = false;
            _callback.Begin(0, 100);
            Application.DoEvents();
            return true;
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// This creates a string representation of the parameters and their values.
        /// </summary>
        /// <param name="element">Any type of element that you pressed alt-click to display the properties of</param>
        /// <param name="type">If true, returns the Type properties, otherwise returns Instance</param>
        /// <returns>A string representing the Metadata for an element.</returns>
        /// <remarks>Returns String.Empty if Properties of this element are not available.</remarks>	
        protected string GenerateMetadata(Element element, bool type = false)
        {
            string xmlString = String.Empty;
            // Returns an empty string when properties are turned off or the element is null. It
            // does the same when no item is written or any exception occurs, because the catch
            // below swallows it and leaves xmlString empty.
            if (!_exportProperties || element == null)
            {
                return xmlString;
            }
            try
            {
                using (StringWriter sw = new StringWriter()) //write XML to StringBuilder
                {
                    int propertyCount = 0;

                    XmlWriterSettings xmlSettings = new XmlWriterSettings();
                    xmlSettings.OmitXmlDeclaration = true; //prevents the XML header being written, only specific to stringbuilder
                    using (XmlWriter xw = XmlWriter.Create(sw, xmlSettings))
                    {
                        // The result has the form <namespace name="..."><item name="..."
                        // value="..."/>...</namespace>, with no XML declaration.
                        xw.WriteStartElement("namespace");
                        xw.WriteAttributeString("name", "Mirilix Revit PDF Plugin");
                        if (!type)
                        {
                            propertyCount = GenerateInstance(element, xw, propertyCount);
                        }
                        else
                        {
                            propertyCount = GenerateType(element, xw, propertyCount);
                        }
                        xw.WriteEndElement();
                    }
                    // The text is kept only if at least one item was written. A type with no named
                    // parameters therefore yields an empty string.
                    if (propertyCount > 0)
                    {
                        xmlString = sw.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            return xmlString;
        }

        /// <summary>
        /// Creates a string of the type properties of an element.
        /// <param name="element">Any type of element that you pressed alt-click to display the properties of</param>
        /// <param name="xw">XmlWriter object that will store the element properties</param>
        /// <param name="propertyCount">Int that stores the number of parameters found for element</param>		
        /// </summary>		
        private int GenerateType(Element element, XmlWriter xw, int propertyCount)
        {
            // Reads parameters from the element's type. If the type id does not resolve to an
            // ElementType, no items are written and the count comes back unchanged.
            ElementId type_id = element.GetTypeId();
            var elementType = element.Document.GetElement(type_id) as ElementType;

            if (elementType != null && elementType.Parameters != null)
            {
                foreach (Parameter property in elementType.Parameters)
                {
                    string name = string.Empty;
                    if (property.Definition != null)
                    {
                        name = property.Definition.Name;
                    }
                    if (!String.IsNullOrEmpty(name))
                    {
                        string value = String.Empty;
                        // ElementId parameters are shown as the referenced element's name, or left
                        // empty if the id does not resolve.
                        if (property.StorageType == StorageType.ElementId)
                        {
                            var propertyElement = element.Document.GetElement(property.AsElementId());
                            if (propertyElement != null)
                            {
                                value = propertyElement.Name;
                            }
                        }
                        else if (property.StorageType == StorageType.Integer)
                        {
                            try
                            {
                                // Integers and doubles use raw ToString. Doubles therefore appear
                                // in Revit internal units, formatted by the current culture, and a
                                // read error leaves the value empty.
                                value = property.AsInteger().ToString();
                            }
                            catch
                            {
                            }
                        }
                        else if (property.StorageType == StorageType.Double)
                        {
                            try
                            {
                                value = property.AsDouble().ToString();
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            // Other storage types use the formatted AsValueString first and fall
                            // back to the raw AsString when that is empty.
                            value = property.AsValueString();
                            if (String.IsNullOrEmpty(value))
                            {
                                value = property.AsString();
                            }
                        }
                        // A null value becomes empty, so every named parameter still produces an
                        // item.
                        if (value == null)
                        {
                            value = String.Empty;
                        }

                        xw.WriteStartElement("item");
                        xw.WriteAttributeString("name", EscapeXmlEntities(name));
                        xw.WriteAttributeString("value", EscapeXmlEntities(value));
                        xw.WriteEndElement();
                        propertyCount++;
                    }
                }
            }
            return propertyCount;
        }

        /// <summary>
        /// Creates a string of the instance properties of an element.
        /// <param name="element">Any type of element that you pressed alt-click to display the properties of</param>
        /// <param name="xw">XmlWriter object that will store the element properties</param>
        /// <param name="propertyCount">Int that stores the number of parameters found for element</param>		
        /// </summary>		
        private int GenerateInstance(Element element, XmlWriter xw, int propertyCount)
        {
            string name;
            string value;

            // Instance parameters: ElementId values are resolved to names, and every other storage
            // type goes through AsValueString and then AsString.
            ParameterSet parameters = element.Parameters;
            if (parameters != null)
            {
                foreach (Parameter property in parameters)
                {
                    name = String.Empty;
                    if (property.Definition != null)
                    {
                        name = property.Definition.Name;
                    }
                    if (!String.IsNullOrEmpty(name))
                    {
                        value = String.Empty;
                        if (property.StorageType == StorageType.ElementId)
                        {
                            var propertyElement = element.Document.GetElement(property.AsElementId());
                            if (propertyElement != null)
                            {
                                value = propertyElement.Name;
                            }
                        }
                        else
                        {
                            value = property.AsValueString();
                            if (String.IsNullOrEmpty(value))
                            {
                                value = property.AsString();
                            }
                        }
                        if (value == null)
                        {
                            value = String.Empty;
                        }
                        xw.WriteStartElement("item");
                        xw.WriteAttributeString("name", EscapeXmlEntities(name));
                        xw.WriteAttributeString("value", EscapeXmlEntities(value));
                        xw.WriteEndElement();
                        propertyCount++;
                    }
                }
            }
            // An element ID item is always appended last. When this succeeds the count is at least
            // 1, so instance metadata is never empty for a non-null element.
            try
            {
                name = Resources.StrElementID;
                value = element.Id.IntegerValue.ToString();
                xw.WriteStartElement("item");
                xw.WriteAttributeString("name", EscapeXmlEntities(name));
                xw.WriteAttributeString("value", EscapeXmlEntities(value));
                xw.WriteEndElement();
                propertyCount++;
            }
            catch
            {
            }
            return propertyCount;
        }

        #endregion
        
        #region External function calls

        /// <summary>
        /// The U3D file must already exist under "&lt;_fileName&gt;.u3d", as written by Finish when
        /// PDF conversion is on. The PDF is opened only if the conversion reported success.
        /// </summary>
        public bool Convert()
        {
            // Converts the U3D that Finish wrote when PDF conversion was on. On failure the U3D is
            // deleted and false is returned. On success the PDF is opened and the U3D is removed,
            // with any error from that delete ignored.
            var u3DFileName = _fileName + ".u3d";

            var converted = RunConversion(u3DFileName, _fileName);

            if (!converted)
            {
                DeleteFile(u3DFileName);
                return false;
            }

            OpenPdfFile(_fileName);

            try
            {
                File.Delete(u3DFileName);
            }
            catch
            {
            }
            

            return true;
        }

        /// <summary>
        /// This allows for the exporting of a U3D file into a PDF File.  This is specifically
        /// tailored for the Revit PDF Plugin, as it does not allow for parameters. 
        /// </summary>
        /// <param name="inputU3DFileName">Specified U3D file to take in.</param>
        /// <param name="outputPdfFileName">Specified PDF file to create.</param>
        /// <returns>True if the Conversion was successful, otherwise False is returned.</returns>
        public bool RunConversion(string inputU3DFileName, string outputPdfFileName)
        {
            try
            {
                /* Pull the Conversion process from the registry, otherwise hald processing if
                 * it is unable to execute the Conversion Application. */
                string parameter = string.Empty;
                // Reads the converter path from HKLM. If the key or the value is missing,
                // parameter stays empty or null, Process.Start throws, and the catch below returns
                // false.
                using (RegistryKey regKeyU3D2Pdf = Registry.LocalMachine.OpenSubKey(REG_KEY_PLUGINS))
                {
                    if (regKeyU3D2Pdf != null)
                    {
                        parameter = (string)regKeyU3D2Pdf.GetValue(U3D2PDF_CONVERTER);
                    }
                }

                // The converter gets its file names through a temporary XML file written by
                // SaveInput2Xml, not on the command line.
                string inputXmlFile = SaveInput2Xml(inputU3DFileName, outputPdfFileName);

                _responding = true;
                var currentProcess = Process.GetCurrentProcess();
                System.IntPtr intPtr = currentProcess.MainWindowHandle;
                var strBuilder = new StringBuilder();
                // The arguments are the decimal main window handle, a space, and the quoted XML
                // path, for example: 12345 "<temp>.xml".
                strBuilder.Append(intPtr.ToInt64().ToString());
                strBuilder.Append(' ');		//append space
                strBuilder.Append('"');
                strBuilder.Append(inputXmlFile);
                strBuilder.Append('"');

                var arguments = strBuilder.ToString();

                // Standard output is redirected so the reader thread can detect activity.
                // Redirection requires UseShellExecute to be false.
                var startInfo = new ProcessStartInfo(parameter, arguments)
                {
                    RedirectStandardOutput = true,
                    RedirectStandardInput = true,
                    CreateNoWindow = true,
                    UseShellExecute = false
                };
                _u3D2PdfProcess = new Process { StartInfo = startInfo };
                _u3D2PdfProcess.Start();

                // A background thread reads the converter's output so that a blocked read never
                // keeps the process alive.
                var outputDataThread = new Thread(OutputDataReceiver) { IsBackground = true };
                outputDataThread.Start(_u3D2PdfProcess.StandardOutput);

                // Watchdog: each pass clears _responding and waits up to 10 seconds. A pass with
                // no exit and no output line counts as a timeout, and any output line resets the
                // count. Thirty silent passes in a row, about 5 minutes, end the loop.
                int processTimeouts = 0;
                while (!_u3D2PdfProcess.HasExited && processTimeouts < 30)
                {
                    _responding = false;
                    _u3D2PdfProcess.WaitForExit(10000);
                    if (!_u3D2PdfProcess.HasExited && !_responding)
                    {
                        ++processTimeouts;
                    }
                    else
                    {
                        processTimeouts = 0;
                    }
                }
                if (!_u3D2PdfProcess.HasExited && processTimeouts >= 30)
                {
                    // A converter that was silent for the whole limit is killed and reported as
                    // failed.
                    _u3D2PdfProcess.Kill();
                    return false;
                }
                else
                {
                    // Exit codes 0 and 1 mean success and -5 means the user cancelled. Any other
                    // code throws, the catch below absorbs it, and false is returned.
                    switch (_u3D2PdfProcess.ExitCode)
                    {
                        case 0: //PDF_SUCCESS
                        case 1: //PDF_RETVAL_SUCCESS
                            return true;
                        case -5: //PDF_USER_CANCEL
                            return false;
                        default:
                            throw new Exception("Process failed");
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        private void OutputDataReceiver(object pObject)
        {
            // Sets _responding for every line read, which resets the watchdog in RunConversion.
            // Reading stops at end of stream (null) or at a line equal to "end".
            StreamReader strmReader = pObject as StreamReader;

            if (strmReader != null)
            {
                string line = string.Empty;
                while (line != null && line.CompareTo("end") != 0)
                {
                    line = strmReader.ReadLine();
                    _responding = true;
                }
            }
        }

        public string SaveInput2Xml(string inputU3DFileName, string outputPdfFileName)
        {
            // GetTempFileName creates an empty file with a unique name. The XML is written to that
            // name with ".xml" added, and the empty placeholder is then deleted. Both file names
            // are passed through WebUtil.BBUrlEncode before they are embedded in the XML.
            var tempFileName = Path.GetTempFileName();
            var xmlFileName = tempFileName + ".xml";

            var stringBuilder = new StringBuilder();
            stringBuilder.Append("<Root>" + Environment.NewLine);
            stringBuilder.Append("<U3DFileName>" + WebUtil.BBUrlEncode(inputU3DFileName) + "</U3DFileName>" + Environment.NewLine);
            stringBuilder.Append("<PDFFileName>" + WebUtil.BBUrlEncode(outputPdfFileName) + "</PDFFileName>" + Environment.NewLine);
            stringBuilder.Append("</Root>");

            var input = stringBuilder.ToString();
            File.WriteAllText(xmlFileName, input);

            DeleteFile(tempFileName);

            // The XML file itself is left on disk for the converter to read.
            return xmlFileName;
        }

        /// <summary>
        /// Deletes a file only if it exists and ignores any failure. Callers cannot tell whether it
        /// was removed.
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
            {
                /* 1# Invalid file names
                 * 2# File is being used by another process
                 * 3# Security Permissions blocked the process from deleting the file
                 * 4# etc. */
            }
        }

        #endregion

        #region Additional functions

        protected string EscapeXmlEntities(string inputString)
        {
            // Removes characters rather than escaping them. When RemoveCharacters is on, every
            // character outside U+0020–U+007F is dropped, so "Wand – 1" with an en dash becomes
            // "Wand  1". XmlWriter itself escapes markup characters in attribute values.
            if (_tDSettings == null || !_tDSettings.RemoveCharacters)
            {
                return inputString;
            }

            inputString = Regex.Replace(inputString, @"[^\u0020-\u007F]", "");
            return inputString;
        }

        /// <summary>
        /// Returns a name not yet handed out, keeping a count per base name in _namesList. With
        /// UseRevitID off, the first "Walls" is returned as is with count 0, then "Walls - 1" and
        /// "Walls - 2". With UseRevitID on, or with no settings, counting starts at 1, so the
        /// second "Walls" becomes "Walls - 2". The element's Revit id is appended first when an
        /// element is given and UseRevitID is on.
        /// </summary>
        public string GetUniqueName(string name, ElementData element)
        {
            name = EscapeXmlEntities(name);
            if (element != null && _tDSettings != null && _tDSettings.UseRevitID)
            {
                name += Resources.StrID + element.Id;
            }

            if (_namesList.ContainsKey(name))
            {
                _namesList[name] += 1;
                var uniqueStr = name + " - " + _namesList[name];
                return uniqueStr;
            }

            {
                var startCount = 1;
                if (_tDSettings != null && !_tDSettings.UseRevitID)
                {
                    startCount = 0;
                }

                _namesList.Add(name, startCount);
                return name;
            }
        }

        /// <summary>
        /// Static, read from the resources once per process. It labels uncategorised elements and
        /// the single generic group node.
        /// </summary>
        public static string GenericCategory = Resources.StrGenericCategory;

        /// <summary>
        /// Looks up the type node cached for the element's name and category, joined as "Name -
        /// Category". Returns null when nothing is cached.
        /// </summary>
        protected KeyValuePair<string, U3DBlockModelNode>? GetTypeNode(ElementData element)
        {
            if (_typeNodes == null)
            {
                return null;
            }

            var key = element.Name + " - " + element.CategoryName;

            if (!_typeNodes.ContainsKey(key))
            {
                return null;
            }

            var pair = _typeNodes[key];
            return pair;
        }

        protected KeyValuePair<string, U3DBlockModelNode>? AddTypeNode(ElementData element)
        {
            // Creates and caches a model node for the element's name and category. The node's name
            // is made unique through the same _namesList counting as GetUniqueName, with an empty
            // element name replaced by a single space. Dictionary.Add throws on an existing key,
            // so callers must first see GetTypeNode return null for this element.
            if (_typeNodes == null)
            {
                _typeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
            }

            var key = element.Name + " - " + element.CategoryName;

            string uniqueName;
            var name = element.Name;
            if (string.IsNullOrEmpty(name))
            {
                name = " ";
            }
            if (_namesList.ContainsKey(name))
            {
                _namesList[name] += 1;
                uniqueName = name + " - " + _namesList[name];
            }
            else
            {
                var startCount = 1;
                if (_tDSettings != null && !_tDSettings.UseRevitID)
                {
                    startCount = 0;
                }

                _namesList.Add(name, startCount);
                uniqueName = name;
            }

            var node = new U3DBlockModelNode(uniqueName, uniqueName);
            var pair = new KeyValuePair<string, U3DBlockModelNode>(uniqueName, node);

            _typeNodes.Add(key, pair);

            return pair;
        }


        protected virtual ProjectPosition GetProjectPosition(ProjectLocation pLocation)
        {
            return null;
        }

        #endregion

        #region Members

        /// <summary>
        /// Written by the output reader thread and cleared by the watchdog loop in RunConversion.
        /// </summary>
        private bool _responding;
        private readonly Revit3DCategorySet _categorySet = new Revit3DCategorySet();
        /// <summary>
        /// Counter per exported name, shared by view nodes, category groups, unique element names
        /// and type nodes.
        /// </summary>
        private readonly Dictionary<string, int> _namesList = new Dictionary<string, int>();

        /// <summary>
        /// Camera-to-world matrices built in Start and used by ProcessViewNode. Both stay Identity
        /// when the data they come from is missing.
        /// </summary>
        private BBMatrix44 _cameraToWorld = BBMatrix44.Identity;
        private BBMatrix44 _cameraHome = BBMatrix44.Identity;

        /// <summary>
        /// The linked document currently being traversed, or null in the host. OnLinkBegin sets it
        /// and OnLinkEnd clears it.
        /// </summary>
        private Document _currentLinkedDocument;
        /// <summary>
        /// Id of the outermost open element while inside a link. It forms the first half of the
        /// record keys there.
        /// </summary>
        private int _currentLinkId;

        /// <summary>
        /// All element records, keyed by (link id or 0, UniqueId with an optional " - n" suffix).
        /// Finish walks them to build meshes.
        /// </summary>
        private readonly Dictionary<KeyValuePair<int, string>, ElementData> _u3DData =
            new Dictionary<KeyValuePair<int, string>, ElementData>();

        /// <summary>
        /// Paired stacks of open elements and their keys. Both grow in OnElementBegin and shrink in
        /// OnElementEnd.
        /// </summary>
        private readonly Stack<Element> _elements = new Stack<Element>();
        private readonly Stack<KeyValuePair<int, string>> _elementsKey = new Stack<KeyValuePair<int, string>>();

        /// <summary>
        /// Run-wide accumulators that AddMeshesToFile lends to each record and reads back.
        /// _elementNamesList starts null.
        /// </summary>
        private Dictionary<string, int> _elementNamesList;
        private Dictionary<string, int> _matterialDescription = new Dictionary<string, int>();
        /// <summary>
        /// Loaded in Start. Most readers tolerate null, but ProcessViewNode and the link callbacks
        /// read it directly.
        /// </summary>
        private ThreeDSettings _tDSettings;
        private View3D _activeView;
        private int _objCount;

        private Process _u3D2PdfProcess;

        /// <summary>
        /// Same single space that AddTypeNode substitutes for an empty element name.
        /// </summary>
        public const string EMPTY_NAME = " ";
        //this is our output string
        private readonly string _fileName;
        private readonly bool _convertToPdf;
        /// <summary>
        /// Optional progress dialog. When present, the progress helpers cast it to FormProgress.
        /// </summary>
        private IProgressCallback _callback;
        private int _progressPercent;
        private bool _isCanceled;

        /// <summary>
        /// Type nodes keyed by "Name - Category". Each value pairs the unique node name with its
        /// model node.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, U3DBlockModelNode>> _typeNodes = new Dictionary<string, KeyValuePair<string, U3DBlockModelNode>>();
        private bool _exportPolyLines = true;
        private bool _exportProperties = true;

        #endregion
    }
}
