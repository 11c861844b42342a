using System;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using SelviDex;
using Mirilix.Core;
using Mirilix.Core.Localization;
using Mirilix.Core.Registration;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Defines an external command to provide a link between
    /// the PDF publishing library and the Revit application.
    /// </summary>
    public class RevitExternalCommand : RevitExternalCommandBase
    {
        /// <summary>
        /// Initializes the Revit external command.
        /// </summary>
        protected override SelviDex.pbResult Initialize(ExternalCommandData commandData)
        {
            // Starts as success so an already initialized command returns at once without touching
            // the application again.
            pbResult result = pbResult.pbSuccess;

            if (this.IsInitialized())
            {
                return result;
            }

            // Runs before the publishing object is created, so every command instance goes through
            // it first.
            RegistrationCoreVM.TurnOnRegMutexes();
            m_oApplication = commandData.Application;
            m_oPushbuttonPub = new PushbuttonPub();

            // Register the host application with the publishing library.
            result = m_oPushbuttonPub.SetNativeApp("Revit2017", CoreLoc.Translated.SubProductRevitPlugin + "-" + m_oApplication.Application.VersionName, m_oApplication);
            // On failure m_bPushbuttonPub stays false, so the next command runs the setup again.
            if (result != pbResult.pbSuccess) {
                return result;
            }
            // The host process's main window handle becomes the owner for dialogs opened through
            // the plug-in.
            System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
            IntPtr hWnd = process.MainWindowHandle;
            m_oPushbuttonPub.Plugin.Hwnd = hWnd;

            // Set only after every step has succeeded; shutdown checks this flag before closing
            // the plug-in.
            m_bPushbuttonPub = true;

            return result;
        }
    }
}
