/*
 * Word COM add-in that ties Word's add-in lifecycle callbacks to shared add-in logic in its base
 * class. The constructor hooks the assembly resolver, and OnDisconnection unhooks it. OnConnection
 * stores the host objects and Word's window handle, then either removes the add-in's command bars
 * (when uninstalling or on 2007) or builds a toolbar and menu. The first activation of a Word
 * envelope window creates the plugin and marks the add-in as in Outlook, which makes OLEEmbedded
 * report false. The Hwnd getter re-reads the window handle on each call and passes it to the
 * plugin, and OnBeginShutdown releases the plugin.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Application = Microsoft.Office.Interop.Word.Application;
using Microsoft.Win32;
using Mirilix.Office.Library;
using Extensibility;
using SelviDex;
using Mirilix.Core.Localization;

namespace Mirilix.MireVia
{
    /// <summary>
    /// The Guid and ProgId identify this class to COM, so Word can create it by either one.
    /// </summary>
    [ComVisible(true), Guid("A60EF190-192B-42CE-A5B3-40935DD42021"), ProgId("MireVia21.Addin")]
    public class MireViaAddin : AddinShared, IDTExtensibility2, IRibbonExtensibility
    {
        private Application m_oWordApp;
        /// <summary>
        /// Set after the first envelope window is seen, so CreatePlugin runs only once for it and
        /// OLEEmbedded then reports false.
        /// </summary>
        private bool m_bInOutlook;

        public MireViaAddin()
        {
            // Hooked before other work, so referenced assemblies that normal probing misses can be
            // loaded from the registry folder.
            AssemblyResolver.Connect();
            this.m_bInOutlook = false;
        }

        string IRibbonExtensibility.GetCustomUI(string RibbonID)
        {
            // The same markup is returned for every RibbonID that is asked for.
            return CustomUI;
        }

        //Load in-process addin
        public void OnConnection(object pApplication, ext_ConnectMode pConnectMode, object pAddInInst, ref Array pCustom)
        {
            // Any setup exception, including a failed cast when the host is not Word, is
            // swallowed, so Word carries on loading without the add-in's UI.
            try
            {
                m_oApplicationObject = pApplication;
                m_oAddInInstance = pAddInInst;
                m_oWordApp = (Application)pApplication;
                m_iHwnd = HwndHandler.GetHwndWord(m_oWordApp);
                RemoveOld();
                // Passes true to RemoveAll when uninstalling and false in the 2007 case; only
                // other hosts get a toolbar and menu.
                if (Uninstall())
                    RemoveAll(HostAppEnum.Word, true, null);
                else
                {
                    if (Is2007) RemoveAll(HostAppEnum.Word, false, null);
                    else
                    {
                        CreateToolbar();
                        CreateMenu(null);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Exceptions are logged, and m_oPushbuttonPub may stay null or be only partly set up.
        /// </summary>
        protected override void CreatePlugin()
        {
            try
            {
                m_oPushbuttonPub = new PushbuttonPub();
                m_oPushbuttonPub.SetNativeApp("Word", CoreLoc.Translated.SubProductWord, m_oWordApp);
                m_oPushbuttonPub.Plugin.Hwnd = m_iHwnd;
            }
            catch (Exception ex) { PushbuttonPub.log.Err(null, null, ex); }
        }

        private void m_oWordApp_WindowActivate(Document Doc, Window Wn)
        {
            try
            {
                // The m_bInOutlook check makes sure only the first envelope activation creates a
                // plugin.
                if (Wn.EnvelopeVisible && !m_bInOutlook) //recognize the Word Envelope Window
                {
                    CreatePlugin();
                    m_bInOutlook = true;
                }
            }
            catch
            {
            }

        }

        protected override bool OLEEmbedded
        {
            get
            {
                // After an envelope window has been seen, the host is never treated as an embedded
                // OLE object.
                if (m_bInOutlook) return false;
                return base.OLEEmbedded;
            }
        }

        protected override IntPtr Hwnd
        {
            get
            {
                //if we don't do this then the dialogs will appear in weird locations after the Word window was closed.
                //This isn't needed when the host is an embedded OLE object because the hwnd for the host itself is returned
                m_iHwnd = HwndHandler.GetHwndWord(m_oWordApp);
                // The plugin may be null if CreatePlugin failed, has not run yet, or shutdown has
                // released it.
                if (m_oPushbuttonPub != null)
                    m_oPushbuttonPub.Plugin.Hwnd = m_iHwnd;
                return m_iHwnd;
            }
        }

        protected override string IconResource
        {
            get { return "Mirilix.MireVia.Buttons"; }
        }

        protected override string[] MainMenuBars
        {
            get { return new[] { "Menu Bar" }; }
        }

        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            AssemblyResolver.Disconnect();
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
            // The plugin releases the host application before the reference is dropped, and the
            // null lets the Hwnd getter skip the plugin from then on.
            if (m_oPushbuttonPub != null)
            {
                if (m_oPushbuttonPub.Plugin != null)
                    m_oPushbuttonPub.Plugin.ReleaseApp();
                m_oPushbuttonPub = null;
            }
        }
    }
}
