using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Mirilix.Office.Library;
using Mirilix.Plugin.Localization;
using SelviDex;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;

using Extensibility;

namespace Mirilix.SyneZa
{
    /// <summary>
    /// The main addin interface for SyneZa.dll
    /// </summary>
    [ComVisible(true), Guid("B5352C6B-5F84-4A81-A7F5-C63A83692021"), ProgId("SyneZa21.Addin")]
    public partial class SyneZaAddin: AddinShared, IDTExtensibility2, IRibbonExtensibility
    {
        Application m_oExcelApp;
        ///
        /// The event handler for handling plugin launches prior to printing starting
        ///
        AppEvents_WorkbookBeforePrintEventHandler _beforePrintEventHandler;
        AppEvents_WorkbookActivateEventHandler _workbookActivateEventHandler;

        private static string GetTempFolder()
        {
            // Trailing backslash is kept because callers append a file name directly to the
            // returned folder.
            var tempPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\";
            var autoTemp = System.IO.Path.Combine(tempPath, @"Temp\Mirilix Software\");
            // Falls back to the bare local application data folder when the suite's temp folder
            // does not exist.
            if (System.IO.Directory.Exists(autoTemp))
            {
                return autoTemp;
            }
            return tempPath;
        }

        public SyneZaAddin()
        {
            // Connect the assembly resolver
            AssemblyResolver.Connect();

            var logFile = GetTempFolder() + "SyneZaAddin.txt";
        }

        // Return the Ribbon XML
        string IRibbonExtensibility.GetCustomUI(string RibbonID)
        {
            return CustomUI;
        }

        /// <summary>
        /// Called when the addin is being loaded
        /// </summary>
        /// <param name="application">The host Excel application</param>
        /// <param name="connectMode">Connection reason</param>
        /// <param name="addInInst">Common interface to this addin</param>
        /// <param name="custom">Custom object that has been passed in from the OtherInfo registry entry.</param>
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            try
            {
                m_oApplicationObject = application;
                m_oAddInInstance = addInInst;
                m_oExcelApp = (Application)application;
                try
                {
                    // Excel 2000 exposes no usable Hwnd property, so the window handle is located
                    // through a helper instead.
                    if (Is2k())
                    { //Get the Hwnd based on the OS for Excel 2000
                        m_iHwnd = HwndHandler.GetHwndExcel(m_oExcelApp);
                    }
                    else
                    { //Get the Hwnd based on the OS for Excel 2007 and above
              m_iHwnd = new IntPtr(m_oExcelApp.Hwnd);
                    }
                }
                catch
                {
                    // A failed handle lookup leaves a zero handle rather than aborting the
                    // connection; the Hwnd property getter looks it up again later.
                    m_iHwnd = IntPtr.Zero;
                }

                //clean out any stale buttons and caches
                base.RemoveOld();

                //Check if the user has uninstalled and remove the buttons if so
                if (Uninstall())
                {
                    // When uninstalled, all buttons are removed and no print or activation events
                    // are subscribed.
                    RemoveAll(HostAppEnum.Excel, true);
                    return;
                }

                //create ribbon buttons, if 2007+
                if (Is2007)
                { //remove old ribbon buttons
                    // On 2007 and later the buttons come from the ribbon XML, so legacy command
                    // bar buttons are removed instead of created.
                    RemoveAll(HostAppEnum.Excel, false);
                }
                else
                {
                    //create new toolbar
                    CreateToolbar();
                    //create new menu
                    CreateMenu();
                }

                // Both subscriptions come last, so any earlier exception leaves no handlers
                // attached to Excel.
                SubscribeToBeforePrintEvent();
                SubscribeOnWorkbookActivateEvent();
                            }
            catch (Exception ex)
            {
                string msg = "exception = " + ex.Message;
                if (ex.InnerException != null)
                {
                    msg = "InnerException = " + ex.InnerException.Message;
                }
                PushbuttonPub.log.Err(null, msg, null);
            }
        }


        /// <summary>
        /// Create a new plugin
        /// </summary>
        protected override void CreatePlugin()
        {
            try
            {
                m_oPushbuttonPub = new PushbuttonPub();
                // Any result other than the default value is treated as failure and logged, but
                // the handle is still assigned below.
                if (default(pbResult) != m_oPushbuttonPub.SetNativeApp("Excel", CoreLoc.Translated.SubProductExcel, m_oExcelApp))
                {
                    PushbuttonPub.log.Err(null, "SetNativeApp failed!", null);
                }
                //Set our Hwnd to the one created during OnConnection
                m_oPushbuttonPub.Plugin.Hwnd = m_iHwnd;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
            }

        }

        /// <summary>
        /// Set the plugin handle
        /// </summary>
        protected override IntPtr Hwnd
        {
            get
            {
                // Looked up again on every access, so the handle stays current, and is pushed to
                // the plugin whenever one exists.
                m_iHwnd = HwndHandler.GetHwndExcel(m_oExcelApp);
                if (m_oPushbuttonPub != null)
                {
                    m_oPushbuttonPub.Plugin.Hwnd = m_iHwnd;
                }
                return m_iHwnd;
            }
        }

        /// <summary>
        /// Set the plugin icon resource
        /// </summary>
        protected override string IconResource
        {
            get
            {
                return "Mirilix.SyneZa.Buttons";
            }
        }

        /// <summary>
        /// Names of the Excel command bars where legacy menu items are placed.
        /// </summary>
        protected override string[] MainMenuBars => new string[]
            {
                "Worksheet Menu Bar",
                "Chart Menu Bar"
            };

        /// <summary>
        /// Called when the addin is being unloaded. We should be removing the plugin from memory.
        /// </summary>
        /// <param name="disconnectMode">Disconnect reason</param>
        /// <param name="custom">CUstom ibject that has been passed in from the OtherInfo registry entry.</param>
        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            // Handlers are detached before the plugin releases the application so no event arrives
            // at a released plugin.
            UnsubsribeFromBeforePrintEvent();
            UnsubsribeWorkbookActivateEvent();

            if (m_oPushbuttonPub != null && m_oPushbuttonPub.Plugin != null)
            {
                m_oPushbuttonPub.Plugin.ReleaseApp();
            }

            AssemblyResolver.Disconnect();
        }

        /// <summary>
        /// Called when plugin updates are being loaded
        /// </summary>
        /// <param name="custom">Custom object that has been passed in from the OtherInfo registry entry.</param>
        public void OnAddInsUpdate(ref Array custom)
        {

        }

        /// <summary>
        /// Called when the plugin startup has been completed
        /// </summary>
        /// <param name="custom">Custom object that has been passed in from the OtherInfo registry entry.</param>
        public void OnStartupComplete(ref Array custom)
        {

        }


        #region Events

        /// <summary>
        /// The event handler for modifying printing properties in Excel
        /// </summary>
        /// <param name="workbook">The active workbook</param>
        /// <param name="cancel">Flag indicating whether to cancel printing</param>
        public void OnDocBeforePrint(Workbook workbook, ref bool cancel)
        {
            // Stays null unless the PDF printer branch ran, so the finally block only restores the
            // saved flag when settings may have changed.
            bool? isSaved = null;
            try
            {
                // Ensure that the active printer is a Mirilix PDF printer
                if (m_oExcelApp.ActivePrinter.StartsWith(@"Mirilix PDF"))
                {
                    isSaved = workbook.Saved;
                    foreach (Worksheet worksheet in workbook.Worksheets)
                    {
                        // Index 1 is horizontal and 2 is vertical resolution; the value comes back
                        // as an object and is only changed when it is a double.
                        object qlty = worksheet.PageSetup.get_PrintQuality(1);
                        if (qlty is double)
                        {
                            double x = (double)qlty;
                            // Any resolution below 72 dpi, for example 0, is raised to 2400;
                            // values of 72 or higher are left as they are.
                            if (x < 72.0f) worksheet.PageSetup.set_PrintQuality(1, 2400.0);
                        }

                        qlty = worksheet.PageSetup.get_PrintQuality(2);
                        if (qlty is double)
                        {
                            double y = (double)qlty;
                            if (y < 72.0f) worksheet.PageSetup.set_PrintQuality(2, 2400.0);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                PushbuttonPub.log.Err(null, "WorkbookBeforePrint failed! " + ex.Message, null);
            }
            finally
            {
                // Writing PrintQuality marks the workbook dirty; restoring the earlier Saved state
                // avoids a save prompt caused only by printing. This also runs after an exception
                // partway through the sheets.
                if (isSaved != null && isSaved != workbook.Saved)
                {
                    workbook.Saved = (bool)isSaved;
                }
            }

        }


        /// <summary>
        /// The event handler for Invisible printing mode on Excel start.
        /// </summary>
        public void OnWorkbookActivate(Workbook workbook)
        {
            // "The app failed to initialize properly (0xc0000135)" fix.
            GC.Collect();
        }


        #endregion

        private void UnsubsribeFromBeforePrintEvent()
        {
            if (_beforePrintEventHandler != null)
            {
                try
                {
                    // The same delegate instance that was added has to be removed; once detached
                    // the field is cleared so a later call does nothing.
                    m_oExcelApp.WorkbookBeforePrint -= _beforePrintEventHandler;
                    _beforePrintEventHandler = null;
                }
                catch (Exception ex)
                {
                    //catching all exceptions because we don't want a crash in the plugin.
                    PushbuttonPub.log.Err(null, null, ex);
                }
            }
        }

        private void UnsubsribeWorkbookActivateEvent()
        {
            if (_workbookActivateEventHandler != null)
            {
                try
                {
                    m_oExcelApp.WorkbookActivate -= _workbookActivateEventHandler;
                    _workbookActivateEventHandler = null;
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(null, null, ex);
                }
            }
        }

        public void OnBeginShutdown(ref Array custom)
        {
            // Also run from OnDisconnection; the null checks make the second pass a no-op.
            UnsubsribeFromBeforePrintEvent();
            UnsubsribeWorkbookActivateEvent();

            if (m_oPushbuttonPub != null)
            {
                if (m_oPushbuttonPub.Plugin != null)
                {
                    m_oPushbuttonPub.Plugin.ReleaseApp();
                }
                // Clearing the reference keeps OnDisconnection from releasing the app a second
                // time.
                m_oPushbuttonPub = null;
            }
        }
    }
}
