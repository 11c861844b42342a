/*
 * Defines three Revit external commands plus the constants and settings types they use. The PDF
 * and U3D commands follow the same path: initialize, check registration, require an orthographic
 * active 3D view, ask for a file name, wait until that file is not locked, and hand off to
 * ProgressExport. Only the file filter, the extension and the convertToPdf flag differ between
 * them. The settings command passes its work to Revit3DConversion.Set3DSettings. ThreeDSettings
 * keeps user options as string values under a per-user registry key, so Load and Save must agree
 * on value names and formats.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.WelvoDor
{
    

#region ThreeD Command
    /// <summary>
    /// Manual transaction mode means the command itself must open any transaction it needs before
    /// changing the model.
    /// </summary>
    [Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.RegenerationAttribute(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class ThreeD2PDFCommand : RevitExternalCommand, Autodesk.Revit.UI.IExternalCommand
    {
        /// <summary>
        /// Maps each stage to a Revit Result. Initialization failures and any exceptions set
        /// message; a failed registration check, or false from GeneratePDFFile, returns Failed
        /// without setting message.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                SDK.pbResult result = Initialize(commandData);
                if (result != SDK.pbResult.pbSuccess)
                {
                    message = GetErrorMessageString(result);
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing component.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            if (CheckRegistration() == false)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            try
            {
                // GeneratePDFFile catches and logs its own exceptions; a false result means the
                // export did not complete.
                if (!GeneratePDFFile())
                {
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Debug function in need to generate 3D pdf. Print total list of elements with BoundingBoxes.
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="view"></param>
        private void ShowElements(System.Collections.Generic.ICollection<Autodesk.Revit.DB.Element> elements, Autodesk.Revit.DB.View view)
        {
            if (elements == null) return;
            string str = string.Empty;
            foreach (Autodesk.Revit.DB.Element el in elements)
            {
                str += "Element: " + el.Name + "\n";
                Autodesk.Revit.DB.BoundingBoxXYZ boundingBox = el.get_BoundingBox(view);
            }
            MessageBox.Show("Elements: \n" + str);
        }

        /// <summary>
        /// Collects the section-box elements visible in the view and outlines each one's bounding
        /// box with detail curves; elements with no box in this view are skipped.
        /// </summary>
        private void HighlightSectionBoxesInActiveView(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.View view)
        {
            Autodesk.Revit.DB.FilteredElementCollector filteredElementCollector = new Autodesk.Revit.DB.FilteredElementCollector(doc, view.Id);
            filteredElementCollector.OfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_SectionBox);
            foreach (Autodesk.Revit.DB.Element el in filteredElementCollector)
            {
                Autodesk.Revit.DB.BoundingBoxXYZ boundingBoxXYZ = el.get_BoundingBox(view);
                if (boundingBoxXYZ == null)
                {
                    continue;
                }
                CreateRectangle2(view, boundingBoxXYZ.Min, boundingBoxXYZ.Max);
            }

        }

        /// <summary>
        /// Draws a closed four-line loop through min, p1, the far corner and p2, in that order.
        /// The corner pair depends on which axis the view looks along.
        /// </summary>
        private void CreateRectangle2(Autodesk.Revit.DB.View view, Autodesk.Revit.DB.XYZ min, Autodesk.Revit.DB.XYZ max)
        {
            Autodesk.Revit.DB.XYZ viewDirection = view.ViewDirection;

            System.Collections.Generic.List<Autodesk.Revit.DB.Curve> lineCollector = new System.Collections.Generic.List<Autodesk.Revit.DB.Curve>();

            // Looking along Z, the rectangle lies in the plane Z = min.Z. Example: min (0,0,0) and
            // max (2,3,5) give corners (0,0,0), (0,3,0), (2,3,0), (2,0,0).
            if (viewDirection.IsAlmostEqualTo(Autodesk.Revit.DB.XYZ.BasisZ) || viewDirection.IsAlmostEqualTo(-Autodesk.Revit.DB.XYZ.BasisZ))
            {
                Autodesk.Revit.DB.XYZ p1 = new Autodesk.Revit.DB.XYZ(min.X, max.Y, min.Z);
                Autodesk.Revit.DB.XYZ p2 = new Autodesk.Revit.DB.XYZ(max.X, min.Y, min.Z);
                Autodesk.Revit.DB.XYZ pMax = new Autodesk.Revit.DB.XYZ(max.X, max.Y, min.Z);
                lineCollector.Add(Autodesk.Revit.DB.Line.CreateBound(min, p1));
                lineCollector.Add(Autodesk.Revit.DB.Line.CreateBound(p1, pMax));
                lineCollector.Add(Autodesk.Revit.DB.Line.CreateBound(pMax, p2));
                lineCollector.Add(Autodesk.Revit.DB.Line.CreateBound(p2, min));
            }
            else if (viewDirection.IsAlmostEqualTo(Autodesk.Revit.DB.XYZ.BasisX) || viewDirection.IsAlmostEqualTo(-Autodesk.Revit.DB.XYZ.BasisX))
            {
                Autodesk.Revit.DB.XYZ p1 = new Autodesk.Revit.DB.XYZ(min.X, min.Y, max.Z);
                Autodesk.Revit.DB.XYZ p2 = new Autodesk.Revit.DB.XYZ(min.X, max.Y, min.Z);
                Autodesk.Revit.DB.XYZ pMax = new Autodesk.Revit.DB.XYZ(min.X, max.Y, max.Z);
                lineCollector.Add(Autodesk.Revit.DB.Line.CreateBound(min, p1));
                lineCollector.Add(Autodesk.Revit.DB.Line.CreateBound(p1, pMax));
                lineCollector.Add(Autodesk.Revit.DB.Line.CreateBound(pMax, p2));
                lineCollector.Add(Autodesk.Revit.DB.Line.CreateBound(p2, min));
            }
            else if (viewDirection.IsAlmostEqualTo(Autodesk.Revit.DB.XYZ.BasisY) || viewDirection.IsAlmostEqualTo(-Autodesk.Revit.DB.XYZ.BasisY))
            {
                Autodesk.Revit.DB.XYZ p1 = new Autodesk.Revit.DB.XYZ(min.X, min.Y, max.Z);
                Autodesk.Revit.DB.XYZ p2 = new Autodesk.Revit.DB.XYZ(max.X, min.Y, min.Z);
                Autodesk.Revit.DB.XYZ pMax = new Autodesk.Revit.DB.XYZ(max.X, min.Y, max.Z);
                lineCollector.Add(Autodesk.Revit.DB.Line.CreateBound(min, p1));
                lineCollector.Add(Autodesk.Revit.DB.Line.CreateBound(p1, pMax));
                lineCollector.Add(Autodesk.Revit.DB.Line.CreateBound(pMax, p2));
                lineCollector.Add(Autodesk.Revit.DB.Line.CreateBound(p2, min));
            }


            // For any other view direction the list stays empty and no curves are created.
            foreach (Autodesk.Revit.DB.Curve c in lineCollector)
            {
                    // NewDetailCurve changes the document, so Revit requires an open transaction
                    // around this call.
                    view.Document.Create.NewDetailCurve(view, c);
            }

        }

        /// <summary>
        /// Returns the result of ProgressExport.Export when a file is chosen. It returns false for
        /// a non-3D view, a perspective view, cancelling the locked-file prompt, or any exception
        /// (tracked and logged). It returns true when the save dialog closes without OK.
        /// </summary>
        private bool GeneratePDFFile()
        {
            bool resultValue = true;

            try
            {
                Autodesk.Revit.UI.UIDocument uidoc = m_oApplication.ActiveUIDocument;

                // Tracked before any check, so runs that stop at a validation step are still
                // counted.
                _analytics?.EventTrack(Core.Utilities.Dependencies.AnalyticsCategory.Revit, RevitConstants.BEGIN_GENERATE_3D_PDF);

                if (uidoc == null)
                {
                    // Thrown so the catch below tracks and logs it and the method returns false.
                    throw new Exception("ActiveUIDocument is null.");
                }

                Autodesk.Revit.DB.View3D view3D = uidoc.ActiveView as Autodesk.Revit.DB.View3D;

                if (view3D == null)
                {
                    MessageBox.Show(Plugin.Localization.CoreLoc.Translated.MSG_ERR_NOTA3DView, Plugin.Localization.CoreLoc.Translated.MSG_ERR_3DError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                if (view3D.IsPerspective == true)
                {
                    MessageBox.Show(Plugin.Localization.CoreLoc.Translated.MSG_ERR_Perspective, Plugin.Localization.CoreLoc.Translated.MSG_ERR_3DError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = Plugin.Localization.CoreLoc.Translated.StrPDFFilter;
                // The suggested name is GetOutputFileName's result plus .pdf, or the localized
                // default name when that result is empty.
                string editFile = GetOutputFileName(uidoc, view3D);
                if (string.IsNullOrEmpty(editFile))
                { editFile = Plugin.Localization.CoreLoc.Translated.StrDefaultPDFFileName; }
                else
                { editFile += ".pdf"; }
                dlg.FileName = editFile;
                dlg.FilterIndex = 0;
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string fileName = dlg.FileName;

                    // Repeats until the chosen file can be opened exclusively or the user picks
                    // Cancel; each Retry checks the lock again.
                    while (IsFileLocked(fileName) == true)
                    {
                        // The localized text holds line breaks as the two characters backslash and
                        // n; Replace turns them into real newlines.
                        if (MessageBox.Show(Plugin.Localization.CoreLoc.Translated.ErrMsgFileOpen.Replace("\\n", "\n"), Plugin.Localization.CoreLoc.Translated.SaveAsDialogTitle, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                        {
                            return false;
                        }
                    }
                    // Passing true makes Export call the context's Convert after the model export,
                    // and a failed conversion makes it return false.
                    ExternalCommands.ProgressExport edc = new ExternalCommands.ProgressExport(uidoc, view3D, fileName, true);

                    return edc.Export();

                }
            }
            catch (Exception e)
            {
                _analytics?.HandledException(e, RevitConstants.ERROR_CREATING_3D_PDF);
                SDK.PushbuttonPub.log.Err("ThreeD2PDFCommand.GeneratePDFFile", null, e);
                resultValue = false;
            }

            return resultValue;
        }

        /// <summary>
        /// Returns false is file is not locked and can be accessed, true if the file is locked.
        /// </summary>
        /// <param name="pFile"></param>
        /// <returns></returns>
        public static bool IsFileLocked(string pFile)
        {

            try
            {
                //if the pFile do not exist, not open
                if (System.IO.File.Exists(pFile))
                {
                    System.IO.FileStream fs = new System.IO.FileStream(pFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
                    // Closing at once releases the handle, so this check does not itself hold a
                    // lock on the file the export will write.
                    fs.Close();
                }
            }
            catch (Exception)
            {
                return true;
            }


            return false;
        }
    }
    #endregion
    
    
    #region U3D 3D Command
    [Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.RegenerationAttribute(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class ThreeD2U3DCommand : RevitExternalCommand, Autodesk.Revit.UI.IExternalCommand
    {
        /// <summary>
        /// Unlike the PDF command, this returns Succeeded whenever GenerateU3DFile does not throw.
        /// That includes a wrong view type, a cancelled save dialog and a cancelled lock prompt.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                SDK.pbResult result = Initialize(commandData);
                if (result != SDK.pbResult.pbSuccess)
                {
                    message = GetErrorMessageString(result);
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing component.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            if (CheckRegistration() == false)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            try
            {
                GenerateU3DFile();
            }
            catch
            {
                // Reached when GenerateU3DFile rethrows after its own tracking and logging.
                message = "Unknown exception while executing command.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Mirrors GeneratePDFFile, but writes U3D without PDF conversion. All exceptions are
        /// logged and reported here, then passed on to Execute.
        /// </summary>
        private void GenerateU3DFile()
        {

            try
            {
                Autodesk.Revit.UI.UIDocument uidoc = m_oApplication.ActiveUIDocument;
                _analytics?.EventTrack(Core.Utilities.Dependencies.AnalyticsCategory.Revit, RevitConstants.BEGIN_GENERATE_U3D);

                if (uidoc == null)
                {
                    throw new Exception("ActiveUIDocument is null.");
                }

                Autodesk.Revit.DB.View3D view3D = uidoc.ActiveView as Autodesk.Revit.DB.View3D;

                if (view3D == null)
                {
                    MessageBox.Show(Plugin.Localization.CoreLoc.Translated.MSG_ERR_NOTA3DView, Plugin.Localization.CoreLoc.Translated.MSG_ERR_3DError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (view3D.IsPerspective == true)
                {
                    MessageBox.Show(Plugin.Localization.CoreLoc.Translated.MSG_ERR_Perspective, Plugin.Localization.CoreLoc.Translated.MSG_ERR_3DError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                SaveFileDialog dlg = new SaveFileDialog();

                dlg.Filter = Plugin.Localization.CoreLoc.Translated.StrU3DFilter;
                // The suggested name is GetOutputFileName's result plus .u3d, or the localized U3D
                // default when that result is empty.
                string editFile = GetOutputFileName(uidoc, view3D);
                if (string.IsNullOrEmpty(editFile))
                { editFile = Plugin.Localization.CoreLoc.Translated.StrDefaultU3DFileName; }
                else
                { editFile += ".u3d"; }
                dlg.FileName = editFile;
                dlg.FilterIndex = 0;
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string fileName = dlg.FileName;
                    // Same retry loop as the PDF path; Cancel ends the command with no file
                    // written.
                    while (IsFileLocked(fileName) == true)
                    {
                        if (MessageBox.Show(Plugin.Localization.CoreLoc.Translated.ErrMsgFileOpen.Replace("\\n", "\n"), Plugin.Localization.CoreLoc.Translated.SaveAsDialogTitle, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                        {
                            return;
                        }
                    }

                    // With convertToPdf false, Export skips the Convert step; its return value is
                    // ignored here.
                    ExternalCommands.ProgressExport edc = new ExternalCommands.ProgressExport(uidoc, view3D, fileName, false);
                    edc.Export();
                }
            }
            catch (Exception e)
            {
                _analytics?.HandledException(e, RevitConstants.ERROR_CREATING_3D_U3D);
                SDK.PushbuttonPub.log.Err("ThreeD2U3DCommand.GenerateU3DFile", null, e);
                throw;
            }
        }

        /// <summary>
        /// Returns false is file is not locked and can be accessed, true if the file is locked.
        /// </summary>
        /// <param name="pFile"></param>
        /// <returns></returns>
        public static bool IsFileLocked(string pFile)
        {

            try
            {
                //if the pFile do not exist, not open
                if (System.IO.File.Exists(pFile))
                {
                    System.IO.FileStream fs = new System.IO.FileStream(pFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
                    fs.Close();
                }
            }
            catch (Exception)
            {
                return true;
            }


            return false;
        }

    }
    #endregion

#region 3D settings Command
    /// <summary>
    /// ReadOnly transaction mode lets this command read the document but not modify it.
    /// </summary>
    [Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.ReadOnly)]
    [Autodesk.Revit.Attributes.RegenerationAttribute(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class ThreeDSettingsCommand : RevitExternalCommand, Autodesk.Revit.UI.IExternalCommand
    {
        /// <summary>
        /// Same stages as the other commands; false from Show3DSettings becomes Failed with no
        /// message.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                SDK.pbResult result = Initialize(commandData);
                if (result != SDK.pbResult.pbSuccess)
                {
                    message = GetErrorMessageString(result);
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing component.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            if (CheckRegistration() == false)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            try
            {
                if (!Show3DSettings())
                {
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Returns the result of Set3DSettings, or false when it throws. Execute reports Failed
        /// on false.
        /// </summary>
        private bool Show3DSettings()
        {
            bool resultValue = true;

            try
            {
                U3D.Revit3DConversion ru = new U3D.Revit3DConversion(m_oApplication);
                resultValue = ru.Set3DSettings();

            }
            catch (Exception e)
            {
                _analytics?.HandledException(e, RevitConstants.ERROR_IN_3D_SETTINGS);
                SDK.PushbuttonPub.log.Err("ThreeDSettingsCommand.Show3DSettings", null, e);
                resultValue = false;
            }

            return resultValue;
        }
    }
    #endregion

    /// <summary>
    /// Names and labels passed to the analytics tracker, as event names for the start of an export
    /// and as descriptions for handled exceptions.
    /// </summary>
    public class RevitConstants
    {
        public const string SAVE_SETTINGS = "SaveSettings";
        public const string SAVE_VIEWS_SETTINGS = "SaveViewsSettings";
        public const string CONVERT_TO_PDF = "ConvertToPDF";
        public const string EXPORT_ROOMS_TO_SPACES = "ExportRoomsToSpaces";
        public const string SAVE_3D_SETTINGS = "Save3DSettings";
        public const string COPY_3D_TO_CLIPBOARD = "Copy3DToClipboard";
        public const string BEGIN_GENERATE_3D_PDF = "BeginGenerate3DPDFFile";
        public const string BEGIN_GENERATE_U3D = "BeginGenerateU3DFile";
        public const string ERROR_CREATING_PDF = "Error creating 2D PDF from Revit";
        public const string ERROR_PRINTING = "Error during printing 2D PDF from Revit";
        public const string ERROR_COPYING_3D_TO_CLIPBOARD = "Error copying 3D clipboard PDF from Revit";
        public const string ERROR_CREATING_3D_PDF = "Error creating 3D PDF from Revit";
        public const string ERROR_CREATING_3D_U3D = "Error creating 3D U3D from Revit";
        public const string ERROR_IN_3D_SETTINGS = "Error in Revit 3D settings";
    }

    /// <summary>
    /// 3D export options. A new instance gets its defaults from the field initializers and the
    /// constructor; Load replaces every property whenever the registry key opens, using its own
    /// fallback values.
    /// </summary>
    public class ThreeDSettings
    {

        #region Constructors and Destructors

        public ThreeDSettings()
        {
            // The auto-property has no initializer, so the constructor supplies its default of
            // true.
            ExportLinkedModels = true;
        }

        #endregion Constructors and Destructors

        #region Private Fields

        protected System.Boolean m_bAddAdvanced3DViews;
        protected System.Boolean m_bUseSectionBox;
        protected System.Boolean m_bRemoveCharacters;
        protected System.Single m_fWidth = 11.0F;
        protected System.Single m_fHeight = 8.5F;
        protected System.Boolean m_bAddFileViews = true;
        protected View3DAddType m_eView3DAddType = View3DAddType.Front_Orthoginal;
        protected System.Drawing.Color m_oBackground = System.Drawing.Color.White;
        protected Lighting3DEnum m_eLighting = Lighting3DEnum.Headlamp;
        protected RenderModeEnum m_eRenderMode = RenderModeEnum.Solid;
        protected Boolean m_bLandscape = true;
        protected Boolean m_bExportPolyLines = true;
        protected Boolean m_bExportProperties = true;
        protected Boolean m_bUseRevitID = true;

        #endregion Private Fields

        /// <summary>
        /// Key to be found in the User Registry for 3D spetial settings
        /// </summary>
        private static readonly System.String PLUGINS_REVIT_SETTINGS_KEY = @"Software\Mirilix Software\" +
                                                                                         Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Revit";

        #region Public Properties

        public System.Single Width
        {
            get { return m_fWidth; }
            set { m_fWidth = value; }
        }
        public System.Single Height
        {
            get { return m_fHeight; }
            set { m_fHeight = value; }
        }
        public System.Boolean AddFileViews
        {
            get { return m_bAddFileViews; }
            set { m_bAddFileViews = value; }
        }
        public System.Boolean AddAdvanced3DViews
        {
            get { return m_bAddAdvanced3DViews; }
            set { m_bAddAdvanced3DViews = value; }
        }
        public View3DAddType View3DAddType
        {
            get { return m_eView3DAddType; }
            set { m_eView3DAddType = value; }
        }
        public System.Drawing.Color Background
        {
            get { return m_oBackground; }
            set { m_oBackground = value; }
        }
        public Lighting3DEnum Lighting
        {
            get { return m_eLighting; }
            set { m_eLighting = value; }
        }
        public RenderModeEnum RenderMode
        {
            get { return m_eRenderMode; }
            set { m_eRenderMode = value; }
        }
        public Boolean Landscape
        {
            get { return m_bLandscape; }
            set { m_bLandscape = value; }
        }
        public Boolean UseSectionBox
        {
            get { return m_bUseSectionBox; }
            set { m_bUseSectionBox = value; }
        }
        public Boolean ExportPolyLines
        {
            get { return m_bExportPolyLines; }
            set { m_bExportPolyLines = value; }
        }
        public Boolean ExportProperties
        {
            get { return m_bExportProperties; }
            set { m_bExportProperties = value; }
        }
        public Boolean RemoveCharacters
        {
            get { return m_bRemoveCharacters; }
            set { m_bRemoveCharacters = value; }
        }
        public Boolean UseRevitID
        {
            get { return m_bUseRevitID; }
            set { m_bUseRevitID = value; }
        }

        public bool ExportLinkedModels { get; set; }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// CreateSubKey opens the key or creates it if absent. On a first run every GetValue
        /// therefore returns its fallback, which sets Width 11, Height 8.5, Background White and
        /// RenderMode Solid.
        /// </summary>
        public void Load()
        {
            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PLUGINS_REVIT_SETTINGS_KEY);

            if (registryKey != null)
            {
                // Numbers are stored as strings and parsed with NumberUtil.NFI, the same format
                // Save writes, so the decimal separator survives a round trip.
                string val = (string)registryKey.GetValue("3DWidth", "11.0");
                this.Width = (float)Convert.ToDouble(val, Core.Utilities.NumberUtil.NFI);
                val = (string)registryKey.GetValue("3DHeight", "8.5");
                this.Height = (float)Convert.ToDouble(val, Core.Utilities.NumberUtil.NFI);

                int i;
                val = (string)registryKey.GetValue("3DBackground", "0");
                // A failed parse leaves i at 0, and 0 maps to White below; a stored ARGB of 0 does
                // the same.
                Int32.TryParse(val, out i);
                if (i != 0)
                {
                    // Example: a stored -16777216 gives opaque black, ARGB 0xFF000000.
                    this.Background = Color.FromArgb(i);
                }
                else
                {
                    this.Background = Color.White;
                }
                val = (string)registryKey.GetValue("3DRenderMode", "Solid");
                // IsDefined matches member names exactly, so only an exact name is parsed. Any
                // other text, including a different letter case, sets None.
                if (Enum.IsDefined(typeof(RenderModeEnum), val))
                {
                    this.RenderMode = (RenderModeEnum)Enum.Parse(typeof(RenderModeEnum), val, true);
                }
                else
                {
                    this.RenderMode = RenderModeEnum.None;
                }
                val = (string)registryKey.GetValue("3DLighting", "0");
                Int32.TryParse(val, out i);
                // Narrowing to a byte before the enum cast keeps only the low 8 bits; for example,
                // 257 becomes 1.
                this.Lighting = (Lighting3DEnum)(Byte)i;
                val = (string)registryKey.GetValue("3DViewType", "16");
                Int32.TryParse(val, out i);
                // The number is cast without a range check, so any stored integer becomes a
                // View3DAddType value.
                this.View3DAddType = (View3DAddType)i;
                val = (string)registryKey.GetValue("3DLandscape", "1");
                Int32.TryParse(val, out i);
                // Flags are stored as "1" or "0", and only exactly 1 reads as true. An unparsable
                // value reads as false because TryParse sets i to 0.
                this.Landscape = (i == 1);
                val = (string)registryKey.GetValue("3DAddFileViews", "1");
                Int32.TryParse(val, out i);
                this.AddFileViews = (i == 1);
                val = (string)registryKey.GetValue("3DUseSectionBox", "1");
                Int32.TryParse(val, out i);
                this.UseSectionBox = (i == 1);
                val = (string)registryKey.GetValue("3DExportPolyLines", "1");
                Int32.TryParse(val, out i);
                this.ExportPolyLines = (i == 1);
                val = (string)registryKey.GetValue("3DExportProperties", "1");
                Int32.TryParse(val, out i);
                this.ExportProperties = (i == 1);
                val = (string)registryKey.GetValue("3DRemoveCharacters", "0");
                Int32.TryParse(val, out i);
                this.RemoveCharacters = (i == 1);
                val = (string)registryKey.GetValue("3DUseRevitID", "1");
                Int32.TryParse(val, out i);
                this.UseRevitID = (i == 1);
                val = (string)registryKey.GetValue("3DExportLinkedModels", "1");
                Int32.TryParse(val, out i);
                this.ExportLinkedModels = (i == 1);
                val = (string)registryKey.GetValue("3DAdvancedViews", "0");
                Int32.TryParse(val, out i);
                this.AddAdvanced3DViews = (i == 1);
                registryKey.Close();
            }
        }

        /// <summary>
        /// Writes settings as strings in the formats Load parses: floats with NFI, Background as a
        /// signed ARGB integer, RenderMode by name, Lighting and View3DAddType as integers, and
        /// flags as 1 or 0. CreateSubKey creates the key if it is missing.
        /// </summary>
        public void Save()
        {
            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PLUGINS_REVIT_SETTINGS_KEY);

            if (registryKey != null)
            {
                string val = Width.ToString(Core.Utilities.NumberUtil.NFI);
                registryKey.SetValue("3DWidth", val);
                val = Height.ToString(Core.Utilities.NumberUtil.NFI);
                registryKey.SetValue("3DHeight", val);

                // A colour whose ARGB value is 0 (fully transparent black) loads back as White,
                // because Load treats 0 as unset.
                val = Background.ToArgb().ToString();
                registryKey.SetValue("3DBackground", val);
                // Written by name, which passes Load's exact-name check.
                val = RenderMode.ToString();
                registryKey.SetValue("3DRenderMode", val);
                // Written as the full integer; Load narrows it back to a byte before casting.
                val = ((int)Lighting).ToString();
                registryKey.SetValue("3DLighting", val);
                val = ((int)View3DAddType).ToString();
                registryKey.SetValue("3DViewType", val);
                // Each flag starts as "0" and becomes "1" only when true, so Load's i == 1 test
                // reads it back unchanged.
                val = "0";
                if (AddFileViews) { val = "1"; }
                registryKey.SetValue("3DAddFileViews", val);
                val = "0";
                if (Landscape) { val = "1"; }
                registryKey.SetValue("3DLandscape", val);
                val = "0";
                if (UseSectionBox) { val = "1"; }
                registryKey.SetValue("3DUseSectionBox", val);
                val = "0";
                if (ExportPolyLines) { val = "1"; }
                registryKey.SetValue("3DExportPolyLines", val);
                val = "0";
                if (ExportProperties) { val = "1"; }
                registryKey.SetValue("3DExportProperties", val);
                val = "0";
                if (ExportLinkedModels) { val = "1"; }
                registryKey.SetValue("3DExportLinkedModels", val);
                val = "0";
                if (AddAdvanced3DViews) { val = "1"; }
                registryKey.SetValue("3DAdvancedViews", val);
                registryKey.Close();
            }
        }

        #endregion Public Methods
    }
}
