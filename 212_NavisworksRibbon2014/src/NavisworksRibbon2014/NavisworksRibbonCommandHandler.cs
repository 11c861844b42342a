/*
 * Adds a ribbon tab to Navisworks and runs its four commands: export the current selection to a
 * U3D file, export it to PDF, copy it to the clipboard as U3D data, and edit the 3D settings. The
 * export commands first pass the licence check, then the selection check. ConvertToU3D then shows
 * a progress form whose worker calls GenerateU3DFile. That worker reads the output path and
 * processing type that the caller stored in m_sU3DFileName and m_iU3DProcessingType. The PDF path
 * then writes an XML job file and starts an external converter found through the registry. A
 * reader thread watches the converter's output and sets m_bResponding so a silent process can be
 * killed. ExecuteCommand ends every command with a garbage collection and a floating-licence
 * release.
 */
using System;
using System.Windows.Forms;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ComApi;
using Autodesk.Navisworks.Api.Plugins;
using System.ComponentModel;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.PDF;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Windows.Utilities.Redline;

namespace NavisworksRibbon2014
{
    /// <summary>
    /// Implement the external command handler for the ribbon plugin.
    /// </summary>
    [PluginAttribute("NavisworksRibbonCommandHandler", "BBSK", DisplayName = "Navisworks Ribbon")]
    [Strings("NavisworksRibbon.name")]
    [RibbonLayout("NavisworksRibbon.xaml")]
    [RibbonTab("ID_MIRILIX", DisplayName = "Mirilix")]
    [Command("ID_CREATEPDF")]
    [Command("ID_CREATEU3D")]
    [Command("ID_COPY2CLIPBOARD")]
    [Command("ID_SETTINGS")]
    public class NavisworksRibbonCommandHandler : CommandHandlerPlugin
    {
        #region Member Variables

        /// <summary>
        /// Opened in the constructor and used by every export step; GenerateU3DFile also hands it
        /// to the model generator.
        /// </summary>
        protected WinLogger Logger;
        /// <summary>
        /// Liveness flag for the converter process: OutputDataReceiver sets it on each line it
        /// reads, and RunConversion clears it before each 10-second wait.
        /// </summary>
        protected bool m_bResponding = false;
        // the name of the U3D file the plugin created or opened
        protected string m_sU3DFileName = string.Empty;
        // U3D processing type of Individual or Single Model
        protected int m_iU3DProcessingType = 1;
        // the process the plugin started
        protected Process m_oU3D2PDFProcess = null;
        /// <summary>
        /// Overwritten from the model on each GenerateU3DFile run and read by ConvertToU3D once the
        /// progress form returns.
        /// </summary>
        private bool _notEnoughPhysicalMemoryToFinishConvertion = false;

        //   license fields
        private IRegistration _regUI;

        /// <summary>
        /// Key under HKEY_LOCAL_MACHINE that RunConversion opens read-only; the value named by
        /// U3D2PDF_CONVERTER holds the converter executable path.
        /// </summary>
        public const string REG_KEY_PBPDF = @"SOFTWARE\Mirilix Software\2018\Pushbutton PDF";
        public const string U3D2PDF_CONVERTER = "U3D2PDFCONVERTER";
        #endregion

        #region Constructors
        /// <summary>
        /// Sets up in this order: the registration object, the PDF factory, then the logger, and
        /// only then the assembly-resolve hook, because the hook writes to Logger.
        /// </summary>
        public NavisworksRibbonCommandHandler()
        {
            _regUI = RegistrationAPI.Create(ApplicationContextType.Navisworks);
            WinPDFFactoryBase.Create(true);
            Logger = new WinLogger();
            Logger.Open("MelsaRenPlugin.log", "NavisworksPlugin 2016", "");
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }
        #endregion

        #region CommandHandlerPlugin members
        /// <summary>
        /// Tells the registration model the application is exiting and frees its resources; the
        /// null-conditional calls make a second unload do nothing once _regUI is null.
        /// </summary>
        protected override void OnUnloading()
        {
            _regUI?.Model.DoApplicationExit(null, null);
            _regUI?.Model.ReleaseResources();
            _regUI = null;
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName assemblyName = new AssemblyName(args.Name);

            // Only this plugin's satellite resource assembly is resolved, from
            // Plugins\Mirilix.NavisworksRibbon2016\<culture>\ under the host's base directory.
            // Every other request returns null and is left to other resolvers.
            if (assemblyName.Name == @"Mirilix.NavisworksRibbon2016.resources")
            {
                // For a base directory of C:\App\ and culture "de", the probe path is
                // C:\App\Plugins\<plugin folder>\de\<resource assembly name>.dll, built by plain
                // concatenation.
                string resourceFile = AppDomain.CurrentDomain.BaseDirectory +
                    "Plugins\\Mirilix.NavisworksRibbon2016\\" +
                    assemblyName.CultureInfo.Name + "\\" +
                    assemblyName.Name + ".dll";

                if (System.IO.File.Exists(resourceFile))
                {
                    Logger.Log("Resolving Assembly: " + resourceFile);

                    Assembly myAssembly = Assembly.LoadFrom(resourceFile);
                    return myAssembly;
                }
            }
            return null;
        }

        /// <summary>
        /// Unknown command IDs match no case and do nothing. Exceptions are logged, not rethrown,
        /// and the method returns 0 in every case.
        /// </summary>
        public override int ExecuteCommand(string commandId, params string[] parameters)
        {
            try
            {
                switch (commandId)
                {
                    // Command "Settings".
                    case "ID_SETTINGS":
                        {
                            ExecuteSettingsCommand();
                            break;
                        }
                    // Command "CreatePDF".
                    case "ID_CREATEPDF":
                        {
                            ExecuteCreatePDFCommand();
                            break;
                        }
                    // Command "CreateU3D"
                    case "ID_CREATEU3D":
                        {
                            ExecuteCreateU3DCommand();
                            break;
                        }
                    // Command "Copy2Clipboard"
                    case "ID_COPY2CLIPBOARD":
                        {
                            ExecuteCopy2ClipboardCommand();
                            break;
                        }
                } 
            }
            catch(Exception ex)
            {
                Logger.Err("ExecuteCommand:", null, ex);
            }
            finally 
            {
                GC.Collect();
                // Runs after every command, including ones that stopped at a failed check or
                // threw.
                Registration.Model.FloatingLicenseRelease();
            }
            return 0;
        }

        /// <summary>
        /// The licence check comes before the selection check, so an unlicensed user sees the
        /// registration prompt and never the no-selection message.
        /// </summary>
        protected void ExecuteCreatePDFCommand()
        {
            if (!CheckRegistration())
                return;

            bool bObjectsSelected = ObjectsSelected();
            if (!bObjectsSelected)
                return;

            CreatePDF();
        }

        protected void ExecuteCreateU3DCommand()
        {
            if (!CheckRegistration())
                return;

            bool bObjectsSelected = ObjectsSelected();
            if (!bObjectsSelected)
                return;

            CreateU3D();
        }

        /// <summary>
        /// Reads the range of the current view's clipping planes, then appends a new enabled
        /// clipping plane. It sets the collection's range box to (0,0,0)-(2,2,2) and reads the
        /// range back. This changes the active view. The returned point comes only from the current
        /// selection's bounding box.
        /// </summary>
        public static Point3D GetCentrePointOfSelection()
        {
            Autodesk.Navisworks.Api.Interop.ComApi.InwOpState10 oState = ComApiBridge.State;

            Autodesk.Navisworks.Api.Interop.ComApi.InwClippingPlaneColl2 clippingPlanes = (Autodesk.Navisworks.Api.Interop.ComApi.InwClippingPlaneColl2)oState.CurrentView.ClippingPlanes();

            Autodesk.Navisworks.Api.Interop.ComApi.InwLBox3f range = clippingPlanes.GetRange();
            Autodesk.Navisworks.Api.Interop.ComApi.InwLPos3f minimum = range.min_pos;
            Autodesk.Navisworks.Api.Interop.ComApi.InwLPos3f maximum = range.max_pos;
            double min_x = minimum.data1;
            double min_y = minimum.data2;
            double min_z = minimum.data3;
            double max_x = maximum.data1;
            double max_y = maximum.data2;
            double max_z = maximum.data3;

            Autodesk.Navisworks.Api.Interop.ComApi.InwLUnitVec3f unitVector3F = (Autodesk.Navisworks.Api.Interop.ComApi.InwLUnitVec3f)oState.ObjectFactory(Autodesk.Navisworks.Api.Interop.ComApi.nwEObjectType.eObjectType_nwLUnitVec3f);
            Autodesk.Navisworks.Api.Interop.ComApi.InwLPlane3f newPlane = (Autodesk.Navisworks.Api.Interop.ComApi.InwLPlane3f)oState.ObjectFactory(Autodesk.Navisworks.Api.Interop.ComApi.nwEObjectType.eObjectType_nwLPlane3f);
            // One more than the current plane count, for example 3 when two planes exist; after
            // CreatePlane, Last() fetches the plane just created.
            int planeIndex = (int)oState.CurrentView.ClippingPlanes().Count + 1;

            Autodesk.Navisworks.Api.Interop.ComApi.InwClippingPlaneColl2 NewClippingPlanes = (Autodesk.Navisworks.Api.Interop.ComApi.InwClippingPlaneColl2)oState.CurrentView.ClippingPlanes();
            NewClippingPlanes.CreatePlane(planeIndex);

            Autodesk.Navisworks.Api.Interop.ComApi.InwOaClipPlane newClippingPlane = (Autodesk.Navisworks.Api.Interop.ComApi.InwOaClipPlane)oState.CurrentView.ClippingPlanes().Last();
            // Builds the plane from the factory-made unit vector and distance 1, then assigns it
            // to the new plane and enables it.
            newPlane.SetValue(unitVector3F, 1);
            newClippingPlane.Plane = newPlane;
            newClippingPlane.Enabled = true;

            //Get the modifiable bounding box object from ComApi
            Autodesk.Navisworks.Api.Interop.ComApi.InwLBox3f modBbox = (Autodesk.Navisworks.Api.Interop.ComApi.InwLBox3f)oState.ObjectFactory(Autodesk.Navisworks.Api.Interop.ComApi.nwEObjectType.eObjectType_nwLBox3f);

            //Set the value of the bounding box
            modBbox.min_pos.SetValue(0, 0, 0);
            // The box runs from the origin to (2,2,2) on every axis and is applied to the whole
            // clipping-plane collection.
            modBbox.max_pos.SetValue(2, 2, 2);

            //Set the bounding box
            NewClippingPlanes.SetRange(modBbox);

            range = NewClippingPlanes.GetRange();
            minimum = range.min_pos;
            maximum = range.max_pos;
            min_x = minimum.data1;
            min_y = minimum.data2;
            min_z = minimum.data3;
            max_x = maximum.data1;
            max_y = maximum.data2;
            max_z = maximum.data3;

            Point3D center = null;

            // An empty selection leaves center null, so callers must handle a null result.
            if (!Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.IsEmpty)
            {
                BoundingBox3D selectedItemsBoundingBox = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems.BoundingBox();

                center = selectedItemsBoundingBox.Center;
            }
            return center;
        }

        /// <summary>
        /// Uses the same guard order as the other export commands: licence, then selection.
        /// </summary>
        protected void ExecuteCopy2ClipboardCommand()
        {
            if (!CheckRegistration())
                return;

            bool bObjectsSelected = ObjectsSelected();
            if (!bObjectsSelected)
                return;

            Copy2Clipboard();
        }

        /// <summary>
        /// Determines whether the command (as identified by the parameter) can execute.
        /// </summary>
        /// <param name="commandId">Command identifier.</param>
        /// <returns>Can the command execute.</returns>
        public override CommandState CanExecuteCommand(string commandId)
        {
            // Default initialization for command state.
            // Everything is enabled by default.
            CommandState commandState = new CommandState();
            // Every ID leaves the switch with IsEnabled true, whether it is one of the four known
            // commands or not.
            commandState.IsEnabled = true;

            switch (commandId)
            {
                // Enable/disable command "Settings"
                case "ID_SETTINGS":
                // Enable/disable command "Create3D"
                case "ID_CREATEPDF":
                // Enable/disable command "CreateU3D"
                case "ID_CREATEU3D":
                // Enable/disable command "Copy2Clipboard"
                case "ID_COPY2CLIPBOARD":
                    break;

                default:
                    {
                        // Exit the switch statement if the command id is unknown.
                        break;
                    }
            }

            return commandState;
        }

        /// <summary>
        /// Indicate that the command handler has help information
        /// for specific an command.
        /// </summary>
        /// <param name="commandId">Command identifier.</param>
        /// <returns>success/failure.</returns>
        public override bool TryShowCommandHelp(string commandId)
        {
            // Reports help as handled for every command ID without showing anything.
            return true;
        }

        /// <summary>
        /// Indicate whether the command handler handles 
        /// command specified with and overridden CanExecture property
        /// returning false. This version will return true for ribbon
        /// command.
        /// </summary>
        /// <param name="RibbonTabId">Ribbon page id specified in the markup.</param>
        /// <returns>success/failure.</returns>
        /// <remarks>
        /// This plugin always initializes the ribbon with all command and should react
        /// in a manner depending on the current status for the command for a given state.
        /// </remarks>
        public override bool CanExecuteRibbonTab(string ribbonTabId)
        {
            // Lets the host show the ribbon tab for any tab ID.
            return true;
        }

        /// <summary>
        /// Loads the stored settings into the dialog. Any dialog result except Cancel saves them,
        /// and nothing is saved when the licence check fails.
        /// </summary>
        protected void ExecuteSettingsCommand()
        {
            if (!CheckRegistration())
                return;

            Settings.ThreeDSettings settings = new Settings.ThreeDSettings();

            settings.Load();

            Dialogs.Dialog3DSettings dlg = new Dialogs.Dialog3DSettings();

            dlg.Init(settings);
            if (dlg.ShowDialog() == DialogResult.Cancel) return;

            dlg.SaveSettings();
        }
        #endregion

        #region Registration Setup
        /// <summary>
        /// Returns the same object as _regUI, so it is null after OnUnloading.
        /// </summary>
        protected IRegistration Registration => _regUI;

        /// <summary>
        /// Uses the host's main window as the owner of the registration UI. A false result makes
        /// every calling command stop before touching the model.
        /// </summary>
        private bool CheckRegistration()
        {
            Process p = Process.GetCurrentProcess();
            IntPtr hwnd = p.MainWindowHandle;

            return Registration.ShowInProcess(new WinWrapper(hwnd),
                        false, ProductCodes, false, Brand.BrandManager.SubProductNavisworksPlugin + " 2016",
                        ApplicationContextType.Navisworks);
        }

        /// <summary>
        /// Builds a new array on each access.
        /// </summary>
        static int[] ProductCodes => new int[] { 370, 505, 400 };

        #endregion
        #region Helper Methods
        /// <summary>
        /// A null or empty selection shows an error box and returns false; callers stop there.
        /// </summary>
        protected bool ObjectsSelected()
        {
            // Get the current selection as an enumerable collection of ModelItem.
            var currentSelection = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems;
            if(currentSelection == null || currentSelection.Count == 0)
            {
                MessageBox.Show(NavisworksRibbon2016.Properties.Resources.strNoObjectsSelected, NavisworksRibbon2016.Properties.Resources.strError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;

            }
            return true;
        }
        /// <summary>
        /// Convert a Navisworks File into a U3D File
        /// </summary>
        /// <param name="outputFileName">the name of the new U3D file</param>
        /// <param name="type">Single Model = 0 or Individual = 1</param>
        /// <returns>true, if operation was successful; false, if operation failed</returns>
        public bool ConvertToU3D(string outputFileName, int type)
        {
            Logger.Log("ConvertToU3D: creating " + outputFileName);
            // Stored in a field because the worker callback receives only the progress object, and
            // GenerateU3DFile reads the type from here.
            m_iU3DProcessingType = type;
            // Get the handler to the current process
            Process p = Process.GetCurrentProcess();
            IntPtr hwnd = p.MainWindowHandle;

            // Runs DoProcessGenerateU3DFile with the progress callback. The code reads the memory
            // flag and f.Result right after this call, so it relies on the worker having finished
            // when the call returns.
            FormProgress f = FormProgress.ProgressShow(new WinWrapper(hwnd),
                                new System.Threading.WaitCallback(DoProcessGenerateU3DFile),
                                NavisworksRibbon2016.Properties.Resources.strCreateU3DFile);

            // Checked before Result, so a low-memory run shows its own message and returns false
            // whatever result the worker set.
            if (_notEnoughPhysicalMemoryToFinishConvertion)
            {
                GC.Collect();

                MessageBox.Show(NavisworksRibbon2016.Properties.Resources.ERR_STR_OUT_OF_MEMORY, NavisworksRibbon2016.Properties.Resources.MIRILIX_CONVERTER, MessageBoxButtons.OK, MessageBoxIcon.Error);

                Logger.Log("System.OutOfMemoryException : There is not enough physical memory to finish the export.");

                return false;
            }

            // A negative result means failure, for example the -1 from GenerateU3DFile or from an
            // exception in the worker. The user-cancel code also gives false, and any other value,
            // such as 1, counts as success.
            if (f.Result < 0)
                return false;

            if (f.Result == (int)FormProgress.ProgressResult.CanceledByUser)
                return false;

            return true;
        }

        /// <summary>
        /// Sets the progress range to 0–100 and stores the generator's return code as the callback
        /// result. Any exception becomes result -1, with its message and inner message logged.
        /// </summary>
        internal void DoProcessGenerateU3DFile(object status)
        {
            IProgressCallback callback = status as IProgressCallback;

            try
            {
                if (callback != null)
                {
                    callback.Begin(0, 100);
                }
                // generate the U3D file
                callback.Result = GenerateU3DFile(callback);
                System.Threading.Thread.Sleep(100);
            }
            catch (System.Exception e)
            {
                callback.Result = -1;
                Logger.Log("DoProcessGenerateU3DFile failed with exception:");
                Logger.Log(e.Message);
                if (e.InnerException != null)
                {
                    Logger.Log("Inner exception:");
                    Logger.Log(e.InnerException.Message);
                }
            }
            finally
            {
                // End is skipped only when the result equals the user-cancel code.
                if (callback.Result != (int)FormProgress.ProgressResult.CanceledByUser)
                {
                    callback.End();
                }
            }
        }

        /// <summary>
        /// Takes the output path and processing type from the fields set before ConvertToU3D. The
        /// callback is cast to Form to serve as owner, and a failed cast lands in the worker's
        /// catch as -1. Returns 1 on success and -1 on failure.
        /// </summary>
        internal int GenerateU3DFile(IProgressCallback callback)
        {
            U3D.Navisworks3DModel model = new U3D.Navisworks3DModel();
            model.Logger = Logger;

            bool bResult = false;

            bResult = model.GenerateU3DFileStub(
                    m_sU3DFileName,
                    m_iU3DProcessingType,
                    (Form)callback);
            // Copied before the result test, so ConvertToU3D sees the memory flag even when
            // generation failed.
            _notEnoughPhysicalMemoryToFinishConvertion = model.NotEnoughPhysicalMemoryToFinishExport;

            if (!bResult)
                return -1;

            return 1;
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty temp file, and its path becomes the U3D output
        /// with processing type 0. On success, clipboard data built from that path is placed on the
        /// clipboard. The file stays on disk because the data refers to it by name. Returns -1 on
        /// failure and 0 on success.
        /// </summary>
        public int Copy2Clipboard()
        {
            Logger.Log("Start Copy2Clipboard");

            m_sU3DFileName = Path.GetTempFileName();

            bool conversionResult = ConvertToU3D(m_sU3DFileName, 0);

            GC.Collect();
            if (!conversionResult)
                return -1;

            // The format name is the key a paste target must request to get this data back.
            DataObject dataObject = new DataObject("Mirilix.Windows.Utilities.Redline.U3DClipboardData", new U3DClipboardUtil.U3DClipboardData(m_sU3DFileName));
            // Passing true asks Windows Forms to keep the data on the clipboard after the host
            // process exits.
            Clipboard.SetDataObject(dataObject, true);

            Logger.Log("Done Copy2Clipboard");
            return 0;
        }

        /// <summary>
        /// The default name is the document title without its extension, for example "Plant.nwd"
        /// becomes "Plant.u3d"; an empty title falls back to the resource default name. Cancelling
        /// the dialog returns without the "Done" log line.
        /// </summary>
        public void CreateU3D()
        {
            Logger.Log("Start CreateU3D");
            string outputFileName = Autodesk.Navisworks.Api.Application.ActiveDocument.Title;

            outputFileName = Path.GetFileNameWithoutExtension(outputFileName);

            SaveFileDialog openFileDialog = new SaveFileDialog();
            openFileDialog.Filter = NavisworksRibbon2016.Properties.Resources.strU3DFilter;
            if (!String.IsNullOrEmpty(outputFileName))
            {
                openFileDialog.FileName = outputFileName + ".u3d"; ;
            }
            else
            {
                openFileDialog.FileName = NavisworksRibbon2016.Properties.Resources.strDefaultU3DFile;
            }
            openFileDialog.FilterIndex = 0;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            m_sU3DFileName = openFileDialog.FileName;
           
            // ConvertToU3D already shows the low-memory message, and the result is only kept here.
            bool bResult = ConvertToU3D(m_sU3DFileName, 0);
            Logger.Log("Done CreateU3D");
        }

        /// <summary>
        /// Writes an intermediate U3D file next to the chosen PDF, deletes any stale copy first,
        /// and converts it. The intermediate file is deleted afterwards whatever the outcome. The
        /// PDF is opened only when conversion succeeded and the ShowInViewer setting is on.
        /// </summary>
        public void CreatePDF()
        {
            Logger.Log("Start CreatePDF");
	
            string outputFileName = Autodesk.Navisworks.Api.Application.ActiveDocument.Title;

            outputFileName = Path.GetFileNameWithoutExtension(outputFileName);

            SaveFileDialog openFileDialog = new SaveFileDialog();
            openFileDialog.Filter = NavisworksRibbon2016.Properties.Resources.strPDFFilter;
            if (!String.IsNullOrEmpty(outputFileName))
            {
                openFileDialog.FileName = outputFileName + ".pdf"; ;
            }
            else
            {
                openFileDialog.FileName = NavisworksRibbon2016.Properties.Resources.strDefaultPDFFile;
            }
            openFileDialog.FilterIndex = 0;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                Logger.Log("Done CreatePDF");
                return;
            }

            // The name is the chosen PDF path with ".u3d" appended, for example C:\out\Plant.pdf
            // gives C:\out\Plant.pdf.u3d.
            m_sU3DFileName = openFileDialog.FileName + ".u3d";
            bool bResult;
            
            // the temporary U3D file is already there - remove it
            try
            {
                // File.Delete does not throw for a missing file; other failures, such as a locked
                // file, are logged and the export carries on.
                System.IO.File.Delete(m_sU3DFileName);
            }
            catch (Exception exc)
            {
                string strMessage = exc.Message;

                if (exc.InnerException != null)
                {
                    strMessage = strMessage + "\n" + exc.InnerException.Message;
                }
                Logger.Log("Error: " + strMessage);
            }
            // first generate the U3D file
            bResult = ConvertToU3D(m_sU3DFileName, 0);
           
            // The converter runs only when U3D generation succeeded; its result then decides
            // whether the viewer is launched.
            if (bResult)
                // then RunConversion
                bResult = RunConversion(m_sU3DFileName, openFileDialog.FileName);

            // delete the U3D file
            try
            {
                // Deletion errors here are ignored so they cannot hide the export result.
                System.IO.File.Delete(m_sU3DFileName);
            }
            catch
            {
            }

            Settings.ThreeDSettings settings = new Settings.ThreeDSettings();
            settings.Load();

            if (bResult && settings.ShowInViewer)
            {
                Process launch = new Process();
                // Starting a document path relies on shell execution, the .NET Framework default,
                // to open it in the associated PDF viewer.
                launch.StartInfo.FileName = openFileDialog.FileName;
                launch.Start();
                launch.Dispose();
            }
            Logger.Log("Done CreatePDF");
        }

        /// <summary>
        /// Run the Mirilix PDF Converter
        /// </summary>
        /// <param name="inputU3DFileName">Input U3D file name</param>
        /// <param name="outputPDFFileName">OutputPDF File Name</param>
        /// <returns>True on success, false on failure or cancel</returns>
        public bool RunConversion(string inputU3DFileName, string outputPDFFileName)
        {
            // Reads the converter path from the registry, writes the XML job file and starts the
            // converter. It then waits while watching for output and maps the exit code to a bool.
            // A missing key or value leaves no usable path, so Start throws, and the catch shows
            // the conversion error dialog.
            Logger.Log("Start U3D to PDF");
            Logger.Log("Input: " + inputU3DFileName + ", Output: " + outputPDFFileName);
            string inputXMLFile = null;
            try
            {
                string pdfAppPath = string.Empty;
                RegistryKey pdfRegKey = Registry.LocalMachine.OpenSubKey(REG_KEY_PBPDF, false);
                if (pdfRegKey != null)
                {
                    pdfAppPath = (String)pdfRegKey.GetValue(U3D2PDF_CONVERTER);
                    pdfRegKey.Close();
                }

                // The job file is created before launch, and the finally block deletes it on every
                // outcome, including the kill path.
                inputXMLFile = SaveInput2XML(inputU3DFileName, outputPDFFileName);

                m_bResponding = true;

                Process p = Process.GetCurrentProcess();
                IntPtr hwnd = p.MainWindowHandle;

                System.Text.StringBuilder sbArgs = new System.Text.StringBuilder();
                // The arguments are the host window handle in decimal, then the quoted job path,
                // for example: 655364 "C:\Temp\tmp1A.tmp.xml".
                sbArgs.Append(hwnd.ToInt64().ToString());
                sbArgs.Append(' ');
                sbArgs.Append('"');
                sbArgs.Append(inputXMLFile);
                sbArgs.Append('"');
                
                string strArguments = sbArgs.ToString();
                ProcessStartInfo startInfo = new ProcessStartInfo(pdfAppPath, strArguments);
                // Standard output is redirected so OutputDataReceiver can read it, and shell
                // execution must be off for redirection to work.
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardInput = true;
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;

                // Any process object from an earlier conversion is disposed before being replaced.
                m_oU3D2PDFProcess?.Dispose();
                m_oU3D2PDFProcess = new Process();
                m_oU3D2PDFProcess.StartInfo = startInfo;
                m_oU3D2PDFProcess.Start();

                System.Threading.Thread outputThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(OutputDataReceiver));

                // Background thread, so a reader blocked in ReadLine does not keep the host
                // process alive.
                outputThread.IsBackground = true;
                outputThread.Start(m_oU3D2PDFProcess.StandardOutput);

                // Each pass clears the flag and waits up to 10 seconds. If the process is still
                // running and no output line arrived, the counter goes up; any output resets it to
                // 0. Thirty silent passes in a row, about 300 seconds, end the loop.
                int hangCounter = 0;
                while (!m_oU3D2PDFProcess.HasExited && hangCounter < 30)
                {
                    m_bResponding = false;

                    m_oU3D2PDFProcess.WaitForExit(10000);

                    if (!m_oU3D2PDFProcess.HasExited && !m_bResponding)
                    {
                        // the process is still running and not responding - increment the hangCounter
                        hangCounter++;
                    }
                    else
                        hangCounter = 0;
                }

                // check if the process was not terminated
                if (!m_oU3D2PDFProcess.HasExited && hangCounter >= 30)
                {
                    // kill the process
                    m_oU3D2PDFProcess.Kill();
                    // Returning here skips the "Done" log line, but the finally block still
                    // deletes the job file.
                    return false;
                }
                int exitCode = m_oU3D2PDFProcess.ExitCode;

                // Canceled is treated like Failed, so the caller does not open a PDF the converter
                // never wrote. Any code outside the three known results throws, which the catch
                // below turns into the conversion error dialog and a false return.
                switch (exitCode)
                {
                    case (int)ConversionResult.Succeeded:
                        break;

                    case (int)ConversionResult.Canceled:
                    case (int)ConversionResult.Failed:
                        return false;
                    default:
                        throw new Exception("Process failed");
                }
                return true;
            }
            catch (Exception e)
            {
                // Log the details and show dialog that the 3D Converter cannot be launched
                string strMessage = e.Message;

                if (e.InnerException != null)
                {
                    strMessage = strMessage + "\n" + e.InnerException.Message;
                }
                Logger.Log("Exception: " + strMessage);
                MessageBox.Show(NavisworksRibbon2016.Properties.Resources.StrConversionErrorMessage, NavisworksRibbon2016.Properties.Resources.StrConversionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                DeleteFile(inputXMLFile);
            }
            Logger.Log("Done U3D to PDF");
            return false;
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty file, for example tmp1A.tmp, and the job is
        /// written to that name plus ".xml", giving tmp1A.tmp.xml. The original temp file is then
        /// deleted. Both paths pass through WebUtil.BBUrlEncode before being placed in their
        /// elements, and the APP element is fixed to NW.
        /// </summary>
        public string SaveInput2XML(string inputU3DFileName, string outputPDFFileName)
        {
            string tempFile = Path.GetTempFileName();
            string inputXMLFile = tempFile + ".xml";

            System.Text.StringBuilder sbInputFile = new System.Text.StringBuilder();
            sbInputFile.Append("<Root>" + System.Environment.NewLine);
            sbInputFile.Append("<U3DFileName>" + WebUtil.BBUrlEncode(inputU3DFileName) + "</U3DFileName>" + System.Environment.NewLine);
            sbInputFile.Append("<PDFFileName>" + WebUtil.BBUrlEncode(outputPDFFileName) + "</PDFFileName>" + System.Environment.NewLine);
            sbInputFile.Append("<APP>NW</APP>" + System.Environment.NewLine);
            sbInputFile.Append("</Root>");

            string inputData = sbInputFile.ToString();

            File.WriteAllText(inputXMLFile, inputData);

            // delete the temp file
            DeleteFile(tempFile);

            return inputXMLFile;
        }

        /// <summary>
        /// Helper function to protect from exceptions when removing a file
        /// </summary>
        /// <param name="fileName"></param>
        protected void DeleteFile(string fileName)
        {
            // File.Exists returns false for null, so a job path still null after an early failure
            // in RunConversion is skipped; delete errors are ignored.
            try
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch
            {
            }
        }

        private void OutputDataReceiver(Object pObject)
        {
            // Receives the converter's StandardOutput stream; any other argument type makes the
            // thread exit at once.
            StreamReader reader = pObject as StreamReader;

            if (reader != null)
            {
                string nextLine = string.Empty;
                // Reads until the stream ends (ReadLine returns null) or a line is exactly "end".
                // Because ReadLine blocks, the flag is set only when a line or end of stream
                // arrives.
                while ((nextLine != null) && (nextLine.CompareTo("end") != 0))
                {
                    nextLine = reader.ReadLine();
                    m_bResponding = true;
                }
            }
        }
        #endregion
    }
}
