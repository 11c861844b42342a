/*
 * Creates the shared PushbuttonPub on the first command run and reuses it afterwards. The first
 * Initialize stores the UIApplication, registers the native app under the product name joined with
 * Revit's version name, and saves the process's main window handle for later dialogs.
 */
using SelviDex;
using System;
using System.Diagnostics;

namespace Mirilix.WelvoDor
{
    public class RevitExternalCommand : RevitExternalCommandBase
    {
        protected pbResult Initialize(Autodesk.Revit.UI.ExternalCommandData commandData)
        {
            pbResult result = pbResult.pbSuccess;

            if (IsInitialized())
            {
                return result;
            }

            m_oApplication = commandData.Application;
            m_oPushbuttonPub = new PushbuttonPub();

            result = m_oPushbuttonPub.SetNativeApp("Revit2019", Core.Localization.CoreLoc.Translated.SubProductRevitPlugin + "-" + m_oApplication.Application.VersionName, m_oApplication);
            if (result != pbResult.pbSuccess)
            {
                return result;
            }

            IntPtr mainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            m_oPushbuttonPub.Plugin.Hwnd = mainWindowHandle;

            // The flag is set only at this point, so a failed SetNativeApp leaves it false and the
            // next command tries again with a new PushbuttonPub.
            m_bPushbuttonPub = true;

            return result;
        }
    }
}
