/*
 * Handles the plugin's ribbon commands inside Navisworks: settings, U3D export, U3D to the
 * clipboard, and 3D PDF export. Each export command first runs the registration check, then
 * requires a non-empty selection. It then produces a U3D file through U3D.Navisworks3DModel inside
 * a progress-dialog worker, passing the target name and processing type through fields because the
 * worker only receives a status object. PDF export then writes an XML job file and launches an
 * external converter whose path is read from the registry, watching its output to decide whether
 * it has stalled. CallbackGeomListener gathers transformed geometry primitives into a deduplicated
 * indexed mesh.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ComApi;
using Autodesk.Navisworks.Api.Interop.ComApi;
using System.Windows.Forms;
using Autodesk.Navisworks.Api.Plugins;
using Microsoft.Win32;
using System.Diagnostics;

using Mirilix.Core.SharedUtilities;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Registration;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Brand;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using DradeZa;

using System.IO;
using ILogger = Mirilix.Core.Logger.ILogger;
using Clipboard = System.Windows.Forms.Clipboard;
using DataFormats = System.Windows.Forms.DataFormats;
using DataObject = System.Windows.Forms.DataObject;
using ComboBox = System.Windows.Forms.ComboBox;
using CheckBox = System.Windows.Forms.CheckBox;
using TextBox = System.Windows.Forms.TextBox;
using Label = System.Windows.Forms.Label;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Registration.Dependencies;
using AnalyticsCategory = Mirilix.Core.Analytics.AnalyticsCategory;

namespace NavisworksRibbon2014
{
    public class NavisworksRibbonCommandHandlerBase : CommandHandlerPlugin
    {
        #region Constructors

        /// <summary>
        /// Sets up registration, product info and the PDF factories, then creates the registration
        /// API that Registration and CheckRegistration use. Logger is assigned last, so none of the
        /// calls above can log through it.
        /// </summary>
        public NavisworksRibbonCommandHandlerBase()
        {
            WinRegistrationFactory.Create(UtilitiesFactory.Worker.GetBrand(), UtilitiesFactory.Worker.CreateFileSourceFactory(),
                 LocalDirectorySource.GetSpecialFolderPath(BBFolders.AppSupport), LocalizationUtil.GetLanguageCode(), UtilitiesFactory.Worker.GetLogger(),
                 UtilitiesFactory.Worker.IsBeta);

            ProductInformation.SetupProductInfo(UtilitiesFactory.Worker.GetBrand().ProductNameShort, UtilitiesFactory.Worker.GetBrand().BuildVersion, UtilitiesFactory.Worker.GetBrand().DisplayVersion, UtilitiesFactory.Worker.GetBrand().UpdateVersion, UtilitiesFactory.Worker.GetBrand().LicensingAndRegistrationSupportEmail, UtilitiesFactory.Worker.GetBrand().ProductYear);

            // Create BB3D and BBGeom factories
            DradeZa.Dependencies.WinPDFFactoryBase.Create(true);

            _regUI = RegistrationAPI.Create(ApplicationContextType.eAppPlugin, UtilitiesFactory.Worker.GetBrand(), UtilitiesFactory.Worker.CreateFileSourceFactory(),
                LocalDirectorySource.GetSpecialFolderPath(BBFolders.AppSupport), LocalizationUtil.GetLanguageCode(), UtilitiesFactory.Worker.GetLogger(), UtilitiesFactory.Worker.IsBeta);

            Logger = new DiskLogger();
        }

        protected ILogger Logger;

        /// <summary>
        /// Null when UtilitiesFactory.Worker is null, which is why callers use ?. on it; it is
        /// fetched again on every access rather than cached.
        /// </summary>
        protected IAnalytics _analytics
        {
            get
            {
                return UtilitiesFactory.Worker?.GetAnalytics();
            }
        }

        /// <summary>
        /// Resolves only the resources assembly with exactly that name, from a culture subfolder
        /// under the application base directory; culture de gives BaseDirectory +
        /// Plugins\Mirilix.NavisworksRibbon2017\de\Mirilix.NavisworksRibbon2017.resources.dll. Any
        /// other name, or a missing file, returns null, so the load fails unless another handler
        /// resolves it.
        /// </summary>
        protected virtual Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName asmName = new AssemblyName(args.Name);

            if (asmName.Name == "Mirilix.NavisworksRibbon2017.resources")
            {
                string assemblyPath = AppDomain.CurrentDomain.BaseDirectory + "Plugins\\Mirilix.NavisworksRibbon2017\\" + asmName.CultureInfo.Name + "\\" + asmName.Name + ".dll";

                if (File.Exists(assemblyPath))
                {
                    Logger.Log("Resolving Assembly: " + assemblyPath);
                    return Assembly.LoadFrom(assemblyPath);
                }
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Stops analytics only when openedAnalytics is true. Signals application exit to
        /// registration before releasing its resources, then nulls _regUI so a repeated unload
        /// skips this block; after that Registration returns null.
        /// </summary>
        protected override void OnUnloading()
        {
            if (openedAnalytics)
            {
                _analytics.Stop();
            }      

            if (_regUI != null)
            {
                _regUI.Model.DoApplicationExit(null, null);
                _regUI.Model.ReleaseResources();
                _regUI = null;
            }
        }

        /// <summary>
        /// Maps ribbon command IDs to their handlers; unknown IDs do nothing. Exceptions from the
        /// handlers are logged, not rethrown, and the method returns 0.
        /// </summary>
        public override int ExecuteCommand(string commandId, params string[] parameters)
        {
            try
            {
                switch (commandId)
                {
                    case "ID_SETTINGS":
                        ExecuteSettingsCommand();
                        break;
                    case "ID_CREATEPDF":
                        ExecuteCreatePDFCommand();
                        break;
                    case "ID_CREATEU3D":
                        ExecuteCreateU3DCommand();
                        break;
                    case "ID_COPY2CLIPBOARD":
                        ExecuteCopy2ClipboardCommand();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Err("ExecuteCommand:", null, ex);
            }
            finally
            {
                // There still could be a memory issue while converting to pdf
                GC.Collect();
                // Runs after every command, including unknown IDs and failed ones, so the floating
                // license is released whether the command succeeded, failed or did nothing.
                Registration.Model.FloatingLicenseRelease();
            }

            return 0;
        }

        /// <summary>
        /// Stops at the first failed check: the registration UI appears before the selection is
        /// examined, and CreatePDF runs only when both pass.
        /// </summary>
        protected void ExecuteCreatePDFCommand()
        {
            if (!CheckRegistration())
            {
                return;
            }

            if (!ObjectsSelected())
            {
                return;
            }
            CreatePDF();
        }

        /// <summary>
        /// Same guard order as ExecuteCreatePDFCommand, then exports U3D only.
        /// </summary>
        protected void ExecuteCreateU3DCommand()
        {
            if (!CheckRegistration())
            {
                return;
            }

            if (!ObjectsSelected())
            {
                return;
            }
            CreateU3D();
        }

        /// <summary>
        /// Changes the current view before computing anything: adds a clipping plane at index Count
        /// + 1, enables it, and sets the clipping range to the box from (0,0,0) to (2,2,2). The
        /// returned value depends only on the selection: the centre of the selected items' bounding
        /// box, or null when nothing is selected.
        /// </summary>
        public static Point3D GetCentrePointOfSelection()
        {
            InwOpState10 oState = ComApiBridge.State;
            InwLBox3f oBBox = ((InwClippingPlaneColl2)oState.CurrentView.ClippingPlanes()).GetRange();
            InwLPos3f minPos = oBBox.min_pos, maxPos = oBBox.max_pos;
            float MinX = minPos.data1, MinY = minPos.data2, MinZ = minPos.data3;
            float MaxX = maxPos.data1, MaxY = maxPos.data2, MaxZ = maxPos.data3;
            InwLUnitVec3f oVec3f = (InwLUnitVec3f)oState.ObjectFactory(nwEObjectType.eObjectType_nwLUnitVec3f, null, null);
            InwLPlane3f oPlane = (InwLPlane3f)oState.ObjectFactory(nwEObjectType.eObjectType_nwLPlane3f, null, null);
            // The new plane's index is one past the current count, and Last() below is taken as
            // that plane.
            int nPlane = oState.CurrentView.ClippingPlanes().Count + 1;
            InwClippingPlaneColl2 oPlaneCol = (InwClippingPlaneColl2)oState.CurrentView.ClippingPlanes();
            oPlaneCol.CreatePlane(nPlane);
            InwOaClipPlane newPage = (InwOaClipPlane)oState.CurrentView.ClippingPlanes().Last();

            oPlane.SetValue(oVec3f, (double)1);

            newPage.Plane = oPlane;
            newPage.Enabled = true;

            InwLBox3f oBox = (InwLBox3f)oState.ObjectFactory(nwEObjectType.eObjectType_nwLBox3f, null, null);
            oBox.min_pos.SetValue(0d, 0d, 0d);
            oBox.max_pos.SetValue(2d, 2d, 2d);
            oPlaneCol.SetRange(oBox);
            oBBox = oPlaneCol.GetRange();



            minPos = oBBox.min_pos;
            maxPos = oBBox.max_pos;
            MinX = minPos.data1;
            MinY = minPos.data2;
            MinZ = minPos.data3;
            MaxX = maxPos.data1;
            MaxY = maxPos.data2;
            MaxZ = maxPos.data3;

            Point3D center = null;
            if (!Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.IsEmpty)
            {
                center = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems.BoundingBox().Center;
            }


            return center;
        }

        /// <summary>
        /// Same guards; then converts to a temporary U3D file and puts its path on the clipboard.
        /// </summary>
        protected void ExecuteCopy2ClipboardCommand()
        {
            if (!CheckRegistration())
            {
                return;
            }

            if (!ObjectsSelected())
            {
                return;
            }

            Copy2Clipboard();
        }

        #region Plugin Overrides
        /// <summary>
        /// Every command ID, known or not, reports enabled; no case of the switch changes the
        /// state.
        /// </summary>
        public override CommandState CanExecuteCommand(string commandId)
        {
            CommandState state = new CommandState();
            state.IsEnabled = true;

            switch (commandId)
            {
                case "ID_SETTINGS":
                    break;
                case "ID_CREATEPDF":
                    break;
                case "ID_CREATEU3D":
                    break;
                case "ID_COPY2CLIPBOARD":
                    break;
                default:
                    break;
            }

            return state;
        }

        /// <summary>
        /// Reports help as handled for every command without showing anything.
        /// </summary>
        public override bool TryShowCommandHelp(string commandId)
        {
            return true;
        }

        /// <summary>
        /// Every ribbon tab is allowed.
        /// </summary>
        public override bool CanExecuteRibbonTab(string ribbonTabId)
        {
            return true;
        }
        #endregion

        #region Dialog methods
        /// <summary>
        /// Settings are loaded from storage before the dialog is initialised with them. Cancel
        /// discards the edits; any other dialog result saves them through the dialog.
        /// </summary>
        protected void ExecuteSettingsCommand()
        {
            if (!CheckRegistration())
            {
                return;
            }

            NavisworksRibbon2014.Settings.ThreeDSettings _3DSettings = new NavisworksRibbon2014.Settings.ThreeDSettings();
            _3DSettings.Load();

            NavisworksRibbon2014.Dialogs.Dialog3DSettings dialog = new NavisworksRibbon2014.Dialogs.Dialog3DSettings();
            dialog.Init(_3DSettings);
            if (dialog.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
            dialog.SaveSettings();
        }
        #endregion

        #region Registration

        /// <summary>
        /// Same instance as _regUI, so it is null after OnUnloading.
        /// </summary>
        protected IRegistration Registration
        {
            get
            {
                return _regUI;
            }
        }

        /// <summary>
        /// Shows the registration UI in-process, parented to the host's main window handle, then
        /// returns the IsRegisteredOrInTrial result for ProductCodes.
        /// </summary>
        protected virtual bool CheckRegistration()
        {
            IntPtr my_hWnd = Process.GetCurrentProcess().MainWindowHandle;

            Registration.ShowInProcess(my_hWnd, false, false, CoreLoc.Translated.SubProductNavisworksPlugin + " 2017", ApplicationContextType.eAppPlugin, CoreLoc.Translated.MsgComplete);

            return Registration.Model.IsRegisteredOrInTrial(ProductCodes);
        }

        /// <summary>
        /// Builds a new set on every access, so a caller changing its copy does not affect later
        /// calls.
        /// </summary>
        protected static HashSet<ProductCodeEnum> ProductCodes
        {
            get
            {
                return new HashSet<ProductCodeEnum>
                {
                    ProductCodeEnum.SubProductNavisworksDisplay,
                    ProductCodeEnum.SubProductNavisworksPlugin,
                    ProductCodeEnum.SubProductNavisworksOSX
                };
            }
        }

        #endregion

        /// <summary>
        /// Shows an error box and returns false when the selection collection is a null handle or
        /// holds no items; the null test compares both sides as NativeHandle.
        /// </summary>
        protected bool ObjectsSelected()
        {
            ModelItemCollection collection = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems;
            if (((NativeHandle)collection) == ((NativeHandle)null) || collection.Count == 0)
            {
                MessageBox.Show(NavisworksRibbon.Properties.Resources.strNoObjectsSelected, NavisworksRibbon.Properties.Resources.strError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Blocks on the progress dialog, which runs DoProcessGenerateU3DFile, then reads the
        /// outcome: the memory flag first, then dlg.Result. Result -1 (failure or exception) and 2
        /// (canceled) give false; 1 gives true, as does any other non-negative value except 2.
        /// </summary>
        public bool ConvertToU3D(string outputFileName, int type)
        {
            Logger.Log("ConvertToU3D: creating " + outputFileName);

            // Stored in fields because the progress worker only gets a status object and reads
            // the file name and type from here. Type values: 0 quick, 1 normal, 2 full.
            m_sU3DFileName = outputFileName;
            m_iU3DProcessingType = type;
            FormProgress dlg = FormProgress.ProgressShow(new WinWrapper(Process.GetCurrentProcess().MainWindowHandle), DoProcessGenerateU3DFile, NavisworksRibbon.Properties.Resources.strCreateU3DFile, CoreLoc.Translated.MsgComplete);

            // Copied from Navisworks3DModel by GenerateU3DFile; checked before dlg.Result, so an
            // out-of-memory run reports false with its own message whatever the dialog result.
            if (_notEnoughPhysicalMemoryToFinishConvertion)
            {
                GC.Collect();
                MessageBox.Show(NavisworksRibbon.Properties.Resources.ERR_STR_OUT_OF_MEMORY, NavisworksRibbon.Properties.Resources.MIRILIX_CONVERTER, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Log("System.OutOfMemoryException : There is not enough physical memory to finish the export.");
                return false;
            }

            if (dlg.Result < 0)
            {
                return false;
            }
            else if (dlg.Result == 2)
            {
                // 2 marks a cancel by the callback, the same value for which the worker skips
                // End().
                return false;
            }
            return true;
        }

        /// <summary>
        /// Progress worker. It sets callback.Result to 1 on success, -1 on failure and -1 on an
        /// exception. Begin is guarded against a null callback, but the rest of the method
        /// dereferences it anyway.
        /// </summary>
        internal void DoProcessGenerateU3DFile(object status)
        {
            // A status object that is not an IProgressCallback leaves callback null.
            IProgressCallback callback = status as IProgressCallback;

            try
            {
                if (callback != null)
                {
                    callback.Begin(0, 100);
                }

                // GenerateU3DFile yields 1 or -1; an exception skips this assignment and the catch
                // sets -1 instead.
                callback.Result = GenerateU3DFile(callback);

                System.Threading.Thread.Sleep(100);

            }
            catch (Exception ex)
            {
                // An exception sets Result to a negative value.
                callback.Result = -1;
                Logger.Log("DoProcessGenerateU3DFile failed with exception:");
                Logger.Log(ex.Message);

                if (ex.InnerException != null)
                {
                    Logger.Log("Inner exception:");
                    Logger.Log(ex.InnerException.Message);
                }
            }
            finally
            {
                // this won't end if it was canceled by the callback
                if (callback.Result != 2)
                {
                    callback.End();
                }
            }
        }

        /// <summary>
        /// Runs the export with the file name and type that ConvertToU3D left in fields, passing
        /// the callback as the owner form; the cast needs the callback to be a Form, and a failed
        /// cast throws into the worker's catch. Maps success to 1 and failure to -1.
        /// </summary>
        internal int GenerateU3DFile(IProgressCallback callback)
        {
            U3D.Navisworks3DModel navisworks3DModel = new U3D.Navisworks3DModel();
            navisworks3DModel.Logger = Logger;

            bool bSuccess = navisworks3DModel.GenerateU3DFileStub(m_sU3DFileName, m_iU3DProcessingType, (Form)callback);
            // Copied whenever the export returns, success or not, so ConvertToU3D sees the value
            // from this run.
            _notEnoughPhysicalMemoryToFinishConvertion = navisworks3DModel.NotEnoughPhysicalMemoryToFinishExport;

            if (!bSuccess)
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Uses a fresh file from Path.GetTempFileName, which creates it empty, and the quick type
        /// 0. The clipboard holds only the file path under a custom format name, and the file stays
        /// on disk. Returns -1 when conversion fails, otherwise 0.
        /// </summary>
        public int Copy2Clipboard()
        {
            Logger.Log("Start Copy2Clipboard");
            m_sU3DFileName = Path.GetTempFileName();
            if (!ConvertToU3D(m_sU3DFileName, 0))
            {
                return -1;
            }
            _analytics?.EventTrack(AnalyticsCategory.Markups, "Copy3DToClipboard");
            // Passing true keeps the data on the clipboard after the host process exits.
            Clipboard.SetDataObject(new DataObject("Mirilix.Core.Utilities.Redline.U3DClipboardData", m_sU3DFileName), true);
            Logger.Log("Done Copy2Clipboard");
            return 0;
        }

        /// <summary>
        /// Suggests the document title without its extension plus .u3d, so title Tower.nwd suggests
        /// Tower.u3d; an empty result falls back to a resource default. Analytics records a begin
        /// event, then either a cancel or a generate event. Exports with the quick type 0.
        /// </summary>
        public void CreateU3D()
        {
            Logger.Log("Start CreateU3D");
            _analytics?.EventTrack(AnalyticsCategory.Markups, "BeginGenerateU3DFile");
            string localFilename = Path.GetFileNameWithoutExtension(Autodesk.Navisworks.Api.Application.ActiveDocument.Title);

            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            saveFileDialog1.Filter = NavisworksRibbon.Properties.Resources.strU3DFilter;
            if (!string.IsNullOrEmpty(localFilename))
            {
                saveFileDialog1.FileName = localFilename + ".u3d";
            }
            else
            {
                saveFileDialog1.FileName = NavisworksRibbon.Properties.Resources.strDefaultU3DFile;
            }
            saveFileDialog1.FilterIndex = 0;
            saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
            {
                _analytics?.EventTrack(AnalyticsCategory.Markups, "CancelGenerateU3DFile");
                return;
            }
            m_sU3DFileName = saveFileDialog1.FileName;
            _analytics?.EventTrack(AnalyticsCategory.Markups, "GenerateU3DFile");

            ConvertToU3D(m_sU3DFileName, 0);
            Logger.Log("Done CreateU3D");
        }

        /// <summary>
        /// Exports an intermediate U3D file next to the chosen PDF and converts it with
        /// RunConversion. It then removes the U3D file and opens the PDF when conversion succeeded
        /// and ShowInViewer is set.
        /// </summary>
        public void CreatePDF()
        {
            Logger.Log("Start CreatePDF");
            _analytics?.EventTrack(AnalyticsCategory.Markups, "BeginGenerate3DPDFFile");
            string localFilename = Path.GetFileNameWithoutExtension(Autodesk.Navisworks.Api.Application.ActiveDocument.Title);

            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            // Show save file dialog box
            saveFileDialog1.Filter = NavisworksRibbon.Properties.Resources.strPDFFilter;
            if (!string.IsNullOrEmpty(localFilename))
            {
                saveFileDialog1.FileName = localFilename + ".pdf";
            }
            else
            {
                saveFileDialog1.FileName = NavisworksRibbon.Properties.Resources.strDefaultPDFFile;
            }
            saveFileDialog1.FilterIndex = 0;
            saveFileDialog1.RestoreDirectory = true;

            // Process save file dialog box results
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
            {
                _analytics?.EventTrack(AnalyticsCategory.Markups, "CancelGenerate3DPDFFile");
                Logger.Log("Done CreatePDF");
                return;
            }

            // The intermediate name is the PDF path plus .u3d; C:\out\Tower.pdf gives
            // C:\out\Tower.pdf.u3d.
            m_sU3DFileName = saveFileDialog1.FileName + ".u3d";

            // Delete a previous generation file to assure the process alerts the user if this generation fails.
            try
            {
                File.Delete(m_sU3DFileName);
            }
            catch (Exception ex)
            {
                // A failed delete is only logged; the export still runs.
                string msg = ex.Message;
                if (ex.InnerException != null)
                {
                    msg += "\n" + ex.InnerException.Message;
                }
                Logger.Log("Error: " + msg);
            }

            // Quick type 0, as for the other exports.
            bool bSuccess = ConvertToU3D(m_sU3DFileName, 0);

            GC.Collect();

            if (bSuccess)
            {
                _analytics?.EventTrack(AnalyticsCategory.Markups, "Generate3DPDFFile");
                bSuccess = RunConversion(m_sU3DFileName, saveFileDialog1.FileName);
            }

            // Removes the intermediate file whether or not either step succeeded; errors here are
            // ignored.
            try
            {
                File.Delete(m_sU3DFileName);
            }
            catch
            {
            }

            // Settings are loaded again here, so changes saved from the settings dialog apply to
            // the next export.
            NavisworksRibbon2014.Settings.ThreeDSettings _3DSettings = new NavisworksRibbon2014.Settings.ThreeDSettings();
            _3DSettings.Load();

            if (bSuccess)
            {
                if (_3DSettings.ShowInViewer)
                {
                    // Starts the finished PDF by its file path; the process object is disposed at
                    // once without waiting for it.
                    Process proc = new Process();
                    proc.StartInfo.FileName = saveFileDialog1.FileName;
                    proc.Start();
                    proc.Dispose();
                }
            }
            Logger.Log("Done CreatePDF");
        }

        /// <summary>
        /// Registry value name under REG_KEY_PLUGINS whose data RunConversion uses as the converter
        /// command.
        /// </summary>
        public const string U3D2PDF_CONVERTER = "U3D2PDFCONVERTER";
        /// <summary>
        /// Evaluated once when the type initialises, from the brand's ProductYear; a ProductYear of
        /// 2014 would give SOFTWARE\Mirilix Software\2014\Plugins. RunConversion opens it under
        /// HKEY_LOCAL_MACHINE.
        /// </summary>
        public static readonly string REG_KEY_PLUGINS = "SOFTWARE\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins";

        /// <summary>
        /// Runs the external converter on an XML job file and turns its exit code into a result.
        /// Codes 0 and 1 give true, while -5 and a timeout kill give false. Any other code throws
        /// an exception that is caught, logged and shown as an error box before false is returned.
        /// </summary>
        public bool RunConversion(string inputU3DFileName, string outputPDFFileName)
        {
            Logger.Log("Start U3D to PDF");
            Logger.Log("Input: " + inputU3DFileName + ", Output: " + outputPDFFileName);

            try
            {
                // Stays empty when the key or value is missing; starting a process with an empty
                // command then throws into the catch below.
                string sCmd = string.Empty;

                RegistryKey pluginKey = Registry.LocalMachine.OpenSubKey(REG_KEY_PLUGINS);
                if (null != pluginKey)
                {
                    sCmd = (string)pluginKey.GetValue(U3D2PDF_CONVERTER);
                    pluginKey.Close();
                }

                string inputXMLFileName = SaveInput2XML(inputU3DFileName, outputPDFFileName);
                // Set before the process starts; the wait loop clears it each round and the reader
                // thread sets it on every line read.
                m_bResponding = true;

                IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;

                // Arguments are the main window handle as a decimal number and the quoted XML
                // path; handle 0x1A2B gives 6699 "C:\Temp\tmp1.tmp.xml".
                StringBuilder args = new StringBuilder();
                args.Append(handle.ToInt64().ToString());
                args.Append(' ');
                args.Append('"');
                args.Append(inputXMLFileName);
                args.Append('"');

                string sArgs = args.ToString();

                ProcessStartInfo info = new ProcessStartInfo(sCmd, sArgs);
                // Output is redirected so the reader thread can see progress lines, and
                // redirection requires shell execution to be off.
                info.RedirectStandardOutput = true;
                info.RedirectStandardInput = true;
                info.CreateNoWindow = true;
                info.UseShellExecute = false;

                // Disposes the previous run's process; the new one stays in the field after this
                // method returns.
                m_oU3D2PDFProcess?.Dispose();
                m_oU3D2PDFProcess = new Process();
                m_oU3D2PDFProcess.StartInfo = info;
                m_oU3D2PDFProcess.Start();

                // A background thread, so it cannot keep the host process alive if the converter
                // never closes its output.
                System.Threading.Thread proctRead = new System.Threading.Thread(OutputDataReceiver);
                proctRead.IsBackground = true;
                proctRead.Start(m_oU3D2PDFProcess.StandardOutput);

                // Each 10-second wait with no output and no exit adds to iCount. Any output resets
                // it to 0. The loop stops on exit or at 30 silent waits in a row, when the process
                // is killed below.
                int iCount = 0;
                while (!m_oU3D2PDFProcess.HasExited && iCount < 30)
                {
                    m_bResponding = false;
                    // Each round waits at most 10 s, so 30 silent rounds allow about 300 s without
                    // output before the kill.
                    m_oU3D2PDFProcess.WaitForExit(10000);
                    if (!m_oU3D2PDFProcess.HasExited && !m_bResponding)
                    {
                        iCount++;
                    }
                    else
                    {
                        iCount = 0;
                    }
                }
                // The job file is deleted before the exit code is examined, on both the kill path
                // and the normal path.
                DeleteFile(inputXMLFileName);
                if (!m_oU3D2PDFProcess.HasExited && iCount >= 30)
                {
                    m_oU3D2PDFProcess.Kill();
                    return false;
                }

                // Read only after the loop ends, when the process has exited.
                int iExitCode = m_oU3D2PDFProcess.ExitCode;

                // -5 returns false without the error box; -1, -2 and unlisted codes throw, so the
                // catch below logs and shows the conversion error.
                switch (iExitCode)
                {
                    case (-5/*cErrorFlag_UserCanceled*/):
                        return false;
                    case (0/*cErrorFlag_Success*/):
                    case (1/*cErrorFlag_SuccessWithWarnings*/):
                        return true;
                    case (-2/*cErrorFlag_DecryptionNotSupported*/):
                    case (-1/*cErrorFlag_Unknown*/):
                    default:
                        throw new Exception("Process failed");
                }
            }
            catch (Exception ex)
            {
                string sMsg = ex.Message;
                if (ex.InnerException != null)
                {
                    sMsg += "\n" + ex.InnerException.Message;
                }

                Logger.Log("Exception: " + sMsg);
                MessageBox.Show(NavisworksRibbon.Properties.Resources.StrConversionErrorMessage, NavisworksRibbon.Properties.Resources.StrConversionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Reached only after an exception, since every other path returns inside the try.
            Logger.Log("Done U3D to PDF");

            return false;
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty X.tmp; the job is written to X.tmp.xml and X.tmp
        /// is then deleted, so only the XML remains. Both paths pass through WebUtil.BBUrlEncode
        /// before going into the U3DFileName and PDFFileName elements, and APP is fixed to NW.
        /// </summary>
        public string SaveInput2XML(string inputU3DFileName, string outputPDFFileName)
        {
            string inputXMLFilePathName = Path.GetTempFileName();

            string inputXMLFileName = inputXMLFilePathName + ".xml";

            StringBuilder sb = new StringBuilder();
            sb.Append("<Root>" + Environment.NewLine);
            sb.Append("<U3DFileName>");
            sb.Append(WebUtil.BBUrlEncode(inputU3DFileName));
            sb.Append("</U3DFileName>" + Environment.NewLine);
            sb.Append("<PDFFileName>");
            sb.Append(WebUtil.BBUrlEncode(outputPDFFileName));
            sb.Append("</PDFFileName>" + Environment.NewLine);
            sb.Append("<APP>NW</APP>" + Environment.NewLine);
            sb.Append("</Root>");

            string xmlString = sb.ToString();

            File.WriteAllText(inputXMLFileName, xmlString);

            DeleteFile(inputXMLFilePathName);

            return inputXMLFileName;
        }

        /// <summary>
        /// Skips missing files and swallows every exception, so callers can use it for cleanup
        /// without handling failures.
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
            }
        }

        /// <summary>
        /// Monitors the stream of the specified process and processes updates that come in
        /// </summary>
        /// <param name="pObject"></param>
        private void OutputDataReceiver(object pObject)
        {
            // Anything other than a StreamReader ends the thread at once.
            StreamReader rdr = pObject as StreamReader;
            if (rdr != null)
            {
                string sData = string.Empty;
                // Stops at end of stream, when ReadLine returns null, or at a line exactly equal
                // to end; every read, the last one included, marks the converter as responding.
                while (sData != null && sData.CompareTo("end") != 0)
                {
                    sData = rdr.ReadLine();
                    m_bResponding = true;
                }
            }
        }

        /// <summary>
        /// OnUnloading calls Stop on analytics only when this is true; it starts false.
        /// </summary>
        protected bool openedAnalytics = false;

        /// <summary>
        /// Shared by ConvertToU3D and GenerateU3DFile; each export command overwrites it before
        /// converting.
        /// </summary>
        protected string m_sU3DFileName = string.Empty;

        /// <summary>
        /// Created in the constructor, released and nulled in OnUnloading.
        /// </summary>
        IRegistration _regUI = null;

        protected int m_iU3DProcessingType = 1; //0-quick, 1-normal, 2-full
        /// <summary>
        /// Written by GenerateU3DFile and read by ConvertToU3D after the progress dialog returns.
        /// </summary>
        private bool _notEnoughPhysicalMemoryToFinishConvertion = false;
        /// <summary>
        /// Set by the reader thread and cleared by the wait loop in RunConversion.
        /// </summary>
        protected bool m_bResponding;
        protected Process m_oU3D2PDFProcess;
    }

    /// <summary>
    /// Primitive callback: line endpoints go into Lines, triangles become indexed mesh triangles,
    /// and points and snap points are dropped. Every stored vertex is transformed by
    /// ActiveTransformationMatrix, so that matrix must be set before primitives arrive.
    /// </summary>
    public class CallbackGeomListener : InwSimplePrimitivesCB
    {
        /// <summary>
        /// Maps each transformed vertex to its index in ActiveMesh.Vertices, compared with
        /// BBVector3.Comparer, so equal vertices are stored once.
        /// </summary>
        public Dictionary<Mirilix.Core.NORTEVEX.BBVector3, int> CoordinatePositions = new Dictionary<Mirilix.Core.NORTEVEX.BBVector3, int>(Mirilix.Core.NORTEVEX.BBVector3.Comparer);

        public Mirilix.Core.NORTEVEX.BBMatrix44 ActiveTransformationMatrix;
        /// <summary>
        /// Used only for the world bounding box, not for the stored vertices.
        /// </summary>
        public Mirilix.Core.NORTEVEX.BBMatrix44 OFfsetTransformationMatrix;

        public U3D.Mesh ActiveMesh = new U3D.Mesh();

        /// <summary>
        /// Flat list of segment endpoints: entries 2k and 2k+1 form one line.
        /// </summary>
        public List<Mirilix.Core.NORTEVEX.BBVector3> Lines = new List<Mirilix.Core.NORTEVEX.BBVector3>();

        public void Line(InwSimpleVertex v1, InwSimpleVertex v2)
        {
            // The code reads x, y and z from indices 1, 2 and 3 of the coord array.
            Array a1 = (Array)v1.coord;
            float c1X = (float)(a1.GetValue(1));
            float c1Y = (float)(a1.GetValue(2));
            float c1Z = (float)(a1.GetValue(3));

            Mirilix.Core.NORTEVEX.BBVector3 p1 = new Mirilix.Core.NORTEVEX.BBVector3(c1X, c1Y, c1Z);
            p1 = Mirilix.Core.NORTEVEX.BBVector3.TransformCoordinate(p1, this.ActiveTransformationMatrix);

            Array a2 = (Array)v2.coord;
            float c2X = (float)(a2.GetValue(1));
            float c2Y = (float)(a2.GetValue(2));
            float c2Z = (float)(a2.GetValue(3));

            Mirilix.Core.NORTEVEX.BBVector3 p2 = new Mirilix.Core.NORTEVEX.BBVector3(c2X, c2Y, c2Z);
            p2 = Mirilix.Core.NORTEVEX.BBVector3.TransformCoordinate(p2, this.ActiveTransformationMatrix);

            this.Lines.Add(p1);
            this.Lines.Add(p2);
        }
        /// <summary>
        /// Points and snap points add nothing to the mesh or the line list.
        /// </summary>
        public void Point(InwSimpleVertex v1)
        {
        }
        public void SnapPoint(InwSimpleVertex v1)
        {
        }

        /// <summary>
        /// Triangle (A,B,C) followed by (C,B,D) yields index triples 0,1,2 and 2,1,3, with Vertices
        /// holding A,B,C,D.
        /// </summary>
        public void Triangle(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3)
        {
            Array a1 = (Array)v1.coord;
            float c1X = (float)(a1.GetValue(1));
            float c1Y = (float)(a1.GetValue(2));
            float c1Z = (float)(a1.GetValue(3));
            Mirilix.Core.NORTEVEX.BBVector3 p1 = new Mirilix.Core.NORTEVEX.BBVector3(c1X, c1Y, c1Z);
            p1 = Mirilix.Core.NORTEVEX.BBVector3.TransformCoordinate(p1, this.ActiveTransformationMatrix);

            Array a2 = (Array)v2.coord;
            float c2X = (float)(a2.GetValue(1));
            float c2Y = (float)(a2.GetValue(2));
            float c2Z = (float)(a2.GetValue(3));
            Mirilix.Core.NORTEVEX.BBVector3 p2 = new Mirilix.Core.NORTEVEX.BBVector3(c2X, c2Y, c2Z);
            p2 = Mirilix.Core.NORTEVEX.BBVector3.TransformCoordinate(p2, this.ActiveTransformationMatrix);

            Array a3 = (Array)v3.coord;
            float c3X = (float)(a3.GetValue(1));
            float c3Y = (float)(a3.GetValue(2));
            float c3Z = (float)(a3.GetValue(3));
            Mirilix.Core.NORTEVEX.BBVector3 p3 = new Mirilix.Core.NORTEVEX.BBVector3(c3X, c3Y, c3Z);
            p3 = Mirilix.Core.NORTEVEX.BBVector3.TransformCoordinate(p3, this.ActiveTransformationMatrix);

            int pos1 = GetVertexPosition(p1);
            int pos2 = GetVertexPosition(p2);
            int pos3 = GetVertexPosition(p3);

            U3D.MeshTriangle mt = new U3D.MeshTriangle(pos1, pos2, pos3);
            this.ActiveMesh.Triangles.Add(mt);
        }

        /// <summary>
        /// A known vertex returns its stored index. A new vertex gets the current count as its
        /// index and is appended, which keeps the index equal to its position in
        /// ActiveMesh.Vertices as long as both are filled only here.
        /// </summary>
        public int GetVertexPosition(Mirilix.Core.NORTEVEX.BBVector3 vertex)
        {
            int pos;

            if (!this.CoordinatePositions.TryGetValue(vertex, out pos))
            {
                pos = this.CoordinatePositions.Count;
                this.CoordinatePositions.Add(vertex, pos);
                ActiveMesh.Vertices.Add(vertex);

                // determine the world bounding box based on the offsetTransformaion matrix * Vector. so the sphere format will correctly work
                this.ActiveMesh.WorldBoundingBox.Union(Mirilix.Core.NORTEVEX.BBVector3.TransformCoordinate(vertex, this.OFfsetTransformationMatrix));
            }

            return pos;
        }
    }
}
