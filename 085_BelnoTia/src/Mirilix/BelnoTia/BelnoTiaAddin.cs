/*
 * Hosts a COM-registered PowerPoint add-in that joins the host through IDTExtensibility2 and
 * supplies ribbon markup through IRibbonExtensibility. The constructor hooks assembly resolution
 * before any host callback, and OnDisconnection unhooks it. OnConnection stores the application,
 * add-in instance and window handle in shared base fields, clears old buttons, then uninstalls,
 * removes all buttons, or builds a toolbar and menu. CreatePlugin ties a PushbuttonPub to the
 * stored application and handle, the Hwnd getter keeps that handle current, and OnBeginShutdown
 * releases the plugin.
 */
using System;
using System.Runtime.InteropServices;
using Extensibility;

// PowerPoint Specific Namespaces
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

using Mirilix.Office.Library;
using SelviDex;
using Mirilix.Plugin.Localization;

namespace Mirilix.BelnoTia
{
    [ComVisible(true), Guid("26CE225D-AA52-4337-B8D4-3089C0312021"), ProgId("BelnoTia21.Addin")]
    public class BelnoTiaAddin : AddinShared, IDTExtensibility2, IRibbonExtensibility
    {
        private Microsoft.Office.Interop.PowerPoint.Application m_oPowerPointApp = null;
 
        public BelnoTiaAddin()
        {
            // Connect is guarded by a static flag, so constructing the add-in more than once still
            // adds the resolve handler only once.
            AssemblyResolver.Connect();
        }

        #region IRibbonExtensibility Members

        string IRibbonExtensibility.GetCustomUI(string RibbonID)
        {
            return base.CustomUI;
        }

        #endregion

        #region IDTExtensibility2 Members

        public void OnConnection(object pApplication, ext_ConnectMode pConnectMode, object pAddInInst, ref System.Array pCustom)
        {
            try
            {
                m_oApplicationObject = pApplication;
                m_oPowerPointApp = (Microsoft.Office.Interop.PowerPoint.Application)pApplication;
                m_oAddInInstance = pAddInInst;
                // The host reports its window handle as an integer; keeping it here gives the Hwnd
                // getter a fallback when a later lookup returns zero.
                m_iHwnd = new IntPtr(m_oPowerPointApp.HWND);

                // Cleanup old buttons
                RemoveOld();

                // If we should uninstall, after removing old buttons, do it and return
                if (Uninstall())
                {
                    base.RemoveAll(HostAppEnum.PowerPoint, true);
                    // Returning here skips the toolbar and menu creation after an uninstall.
                    return;
                }

                if (Is2007)
                {
                    base.RemoveAll(HostAppEnum.PowerPoint, false);
                }
                else
                {
                    CreateToolbar();
                    CreateMenu();
                }
            }
            catch (Exception e)
            {
                // A failure only shows a message, and the add-in stays loaded without the steps
                // that had not yet run.
                System.Windows.Forms.MessageBox.Show("Error on OnConnect(): " + e.Message);
            }
        }

        override protected void CreatePlugin()
        {
            try
            {
                // Failures are logged, and the field may hold a plugin whose native app was
                // never set.
                m_oPushbuttonPub = new PushbuttonPub();
                m_oPushbuttonPub.SetNativeApp("PowerPoint", CoreLoc.Translated.SubProductPowerPoint, m_oPowerPointApp);
                m_oPushbuttonPub.Plugin.Hwnd = m_iHwnd;
            }
            catch (Exception ex) { PushbuttonPub.log.Err(null, null, ex); }
        }

        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
            AssemblyResolver.Disconnect();
        }

        public void OnAddInsUpdate(ref System.Array custom)
        {
        }

        public void OnStartupComplete(ref System.Array custom)
        {
        }

        public void OnBeginShutdown(ref System.Array custom)
        {
            // Shutdown Plugin
            if (m_oPushbuttonPub != null)
            {
                if (m_oPushbuttonPub.Plugin != null)
                    m_oPushbuttonPub.Plugin.ReleaseApp();

                // Clearing the field stops the Hwnd getter from pushing handles to a plugin that
                // has already released its app.
                m_oPushbuttonPub = null;
            }
        }

        protected override IntPtr Hwnd
        {
            get
            {
                // The handle is looked up again on every read, and a zero result keeps the
                // previous handle. The chosen value is also pushed to the plugin so both hold the
                // same handle.
                IntPtr HWndTemp = HwndHandler.GetHwnPpt(m_oPowerPointApp);

                if (HWndTemp != IntPtr.Zero)
                    m_iHwnd = HWndTemp;

                if (m_oPushbuttonPub != null)
                    m_oPushbuttonPub.Plugin.Hwnd = m_iHwnd;

                return m_iHwnd;
            }
        }

        override protected string IconResource
        {
            get
            {
                return "Mirilix.BelnoTia.Buttons";
            }
        }

        override protected string[] MainMenuBars
        {
            get
            {
                return new string[] { "Menu Bar" };
            }
        }

        #endregion
    }
}
