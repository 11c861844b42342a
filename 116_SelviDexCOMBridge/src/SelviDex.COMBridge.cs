/*
 * Exposes a PushbuttonPub instance to a COM host through two dispatch interfaces. Each version-one
 * method only forwards to its version-two counterpart, widening an Int32 window handle to IntPtr
 * where one is passed. The version-two methods call into the one PushbuttonPub made by the
 * constructor, through its Plugin, GUI or Batch members or its static members. Apart from
 * WhatToPlot, each catches and logs exceptions and reports 1 for success and 0 otherwise, or an
 * empty string for the version.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SelviDex.COMBridge
{
    /// <summary>
    /// This GUID is the interface's COM identity, and clients bound to it find it by this value.
    /// Its DispIds 1 to 10 are the numbers late-bound callers use for dispatch.
    /// </summary>
    [GuidAttribute("A57084DF-A0DC-4191-A021-95AEC173A5C6")]
    public interface IPushbuttonPubBridge
    {
        [DispId(1)]
        int AppConnect(string pAppKey, string szPluginName, [MarshalAs(UnmanagedType.IDispatch), In] Object pNativeApp, int pProductCode);

        [DispId(2)]
        int AppDisconnect();

        [DispId(3)]
        int SaveToPDF(Int32 pHwnd);

        [DispId(4)]
        int ShowBluePrint(Int32 pHwnd);

        [DispId(5)]
        int ShowSettings(Int32 pHwnd);

        [DispId(6)]
        int ShowBatch(Int32 pHwnd);

        [DispId(7)]
        int ShowLog();

        [DispId(8)]
        int ShowHelp();

        [DispId(9)]
        int ShowAbout(Int32 pHwnd);

        [DispId(10)]
        string GetVersion();
    }

    // VERSION 2 METHODS
    [GuidAttribute("A57084DF-A0DC-4191-A021-95AEC173A5C7")]
    public interface IPushbuttonPubBridge2
    {
        /// <summary>
        /// Version-two DispIds start at 101, so a class implementing both interfaces has no
        /// clashing dispatch numbers. Window handles here are pointer-sized IntPtr, not Int32.
        /// </summary>
        [DispId(101)]
        int AppConnect2(string pAppKey, string szPluginName, [MarshalAs(UnmanagedType.IDispatch), In] Object pNativeApp, int pProductCode);

        [DispId(102)]
        int AppDisconnect2();

        [DispId(103)]
        int SaveToPDF2(IntPtr pHwnd);

        [DispId(104)]
        int ShowBluePrint2(IntPtr pHwnd);

        [DispId(105)]
        int ShowSettings2(IntPtr pHwnd);

        [DispId(106)]
        int ShowBatch2(IntPtr pHwnd);

        [DispId(107)]
        int ShowLog2();

        [DispId(108)]
        int ShowHelp2();

        [DispId(109)]
        int ShowAbout2(IntPtr pHwnd);

        [DispId(110)]
        string GetVersion2();

        /// <summary>
        /// Handled by ConvertToPDF with a null XmlTextWriter plus the given path, file name and
        /// prompt flag.
        /// </summary>
        [DispId(111)]
        int SaveToFileName(IntPtr pHwnd, string pPath, string pFileName, bool pPrompt);

        [DispId(112)]
        int ShowBatchRedux(IntPtr pHwnd);

        [DispId(113)]
        int WhatToPlot();

        /// <summary>
        /// The selected layout names are handed straight to ConvertToPDF, and an empty or null
        /// array is passed on unchanged.
        /// </summary>
        [DispId(114)]
        int SaveToPDF3(IntPtr pHwnd, string[] pSelectedLayouts);
    }

    /// <summary>
    /// COM class identity under which the host creates the bridge. Changing it breaks clients that
    /// create the class by this GUID.
    /// </summary>
    [GuidAttribute("24749FA2-61EC-4df1-99BA-256BF892EBCF")]
    public class PushbuttonPubBridge : IPushbuttonPubBridge, IPushbuttonPubBridge2
    {
        /// <summary>
        /// Prefix for log entries, joined to a method name, e.g. "PushButtonPubBridge.AppConnect".
        /// </summary>
        private const String CLASS_NAME = "PushButtonPubBridge.";
        /// <summary>
        /// The single PushbuttonPub behind every call on this bridge. Connect, disconnect, dialog
        /// and export calls all act on this one instance.
        /// </summary>
        private PushbuttonPub m_oPbPub = null;

        public PushbuttonPubBridge()
        {
            // Created with the bridge, so each COM-created bridge has its own PushbuttonPub.
            m_oPbPub = new PushbuttonPub();
        }

        #region IPushbuttonPubBridge Members

        [DispId(1)]
        public int AppConnect(string pAppName, string szPluginName, Object pNativeApp, int pProductCode)
        {
            // Version-one calls forward to the version-two methods, so the try/catch and result
            // mapping exist in one place.
            return this.AppConnect2(pAppName, szPluginName, pNativeApp, pProductCode);
        }

        [DispId(2)]
        public int AppDisconnect()
        {
            return this.AppDisconnect2();
        }

        [DispId(3)]
        public int SaveToPDF(Int32 pHwnd)
        {
            // new IntPtr(Int32) keeps the handle's value, e.g. 0x00120ABC stays 0x00120ABC. On a
            // 64-bit process a negative Int32 is sign-extended.
            return this.SaveToPDF2(new IntPtr(pHwnd));
        }

        [DispId(4)]
        public int ShowBluePrint(Int32 pHwnd)
        {
            return this.ShowBluePrint2(new IntPtr(pHwnd));
        }

        [DispId(5)]
        public int ShowSettings(Int32 pHwnd)
        {
            return this.ShowSettings2(new IntPtr(pHwnd));
        }

        [DispId(6)]
        public int ShowBatch(Int32 pHwnd)
        {
            return this.ShowBatch2(new IntPtr(pHwnd));
        }

        [DispId(7)]
        public int ShowLog()
        {
            return this.ShowLog2();
        }

        [DispId(8)]
        public int ShowHelp()
        {
            return this.ShowHelp2();
        }

        [DispId(9)]
        public int ShowAbout(Int32 pHwnd)
        {
            return this.ShowAbout2(new IntPtr(pHwnd));
        }

        [DispId(10)]
        public string GetVersion()
        {
            return this.GetVersion2();
        }

        #endregion

        #region IPushbuttonPubBridge2 Members

        [DispId(101)]
        public int AppConnect2(string pAppName, string szPluginName, Object pNativeApp, int pProductCode)
        {
            try
            {
                if (m_oPbPub != null)
                {
                    // The first three array entries are fixed and the host's product code is
                    // appended as the fourth, e.g. product code 7 gives { 370, 505, 400, 7 }.
                    // PushbuttonPub (151) connects with SetNativeApp(app key, plug-in name, native app); the licence
                    // is checked through the entitlement service (PushbuttonPub.ShowRegister).
                    pbResult _Result = m_oPbPub.SetNativeApp(pAppName, szPluginName, pNativeApp);
                    // Only pbSuccess gives 1. Any other pbResult gives 0, the same value as a
                    // logged exception, so the host can't tell these two cases apart.
                    return (_Result == pbResult.pbSuccess) ? 1 : 0;
                }
            }
            catch (Exception ex)
            {
                // Logged under the version-one name "AppConnect", not "AppConnect2". The method
                // then falls through to return 0.
                PushbuttonPub.log.Err(String.Concat(CLASS_NAME, "AppConnect"), null, ex);
            }
            return 0;
        }

        [DispId(102)]
        public int AppDisconnect2()
        {
            try
            {
                if (m_oPbPub != null)
                {
                    // Releases the native application object handed over by AppConnect2, with the
                    // same 1/0 mapping of its pbResult.
                    pbResult _Result = m_oPbPub.ReleaseNativeApp();
                    return (_Result == pbResult.pbSuccess) ? 1 : 0;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(String.Concat(CLASS_NAME, "AppDisconnect"), null, ex);
            }
            return 0;
        }

        [DispId(103)]
        public int SaveToPDF2(IntPtr pHwnd)
        {
            try
            {
                if (m_oPbPub != null)
                {
                    // ConvertToPDF's outcome isn't inspected here, so 1 means only that it
                    // returned without throwing.
                    m_oPbPub.Plugin.ConvertToPDF(pHwnd);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(String.Concat(CLASS_NAME, "SaveToPDF"), null, ex);
            }
            return 0;
        }

        [DispId(114)]
        public int SaveToPDF3(IntPtr pHwnd, string[] pSelectedLayouts)
        {
            try
            {
                if (m_oPbPub != null)
                {
                    // Same as SaveToPDF2 but limited to the given layouts. It logs under the
                    // "SaveToPDF" label, so its log entries look like SaveToPDF2's.
                    m_oPbPub.Plugin.ConvertToPDF(pHwnd, pSelectedLayouts);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(String.Concat(CLASS_NAME, "SaveToPDF"), null, ex);
            }
            return 0;
        }        

        [DispId(113)]
        public int WhatToPlot()
        {
            // With no try/catch, an exception from Plugin.WhatToPlot reaches the COM caller. -1 is
            // returned only when m_oPbPub is null.
            if (m_oPbPub != null)
            {
                return m_oPbPub.Plugin.WhatToPlot;
            }
            return -1;
        }

        [DispId(111)]
        public int SaveToFileName(IntPtr pHwnd, string pPath, string pFileName, bool pPrompt)
        {
            try
            {
                if (m_oPbPub != null)
                {
                    // The cast on null selects the ConvertToPDF overload that takes an
                    // XmlTextWriter, since a bare null would not pick one.
                    m_oPbPub.Plugin.ConvertToPDF(pHwnd, (System.Xml.XmlTextWriter)null, pPath, pFileName, pPrompt);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(String.Concat(CLASS_NAME, "SaveToPDF"), null, ex);
            }
            return 0;
        }

        [DispId(104)]
        public int ShowBluePrint2(IntPtr pHwnd)
        {
            try
            {
                if (m_oPbPub != null)
                {
                    // Success means BluePrintPDF returned without throwing. Its result is not
                    // checked.
                    m_oPbPub.Plugin.BluePrintPDF(pHwnd);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(String.Concat(CLASS_NAME, "ShowBluePrint"), null, ex);
            }
            return 0;
        }

        [DispId(105)]
        public int ShowSettings2(IntPtr pHwnd)
        {
            try
            {
                if (m_oPbPub != null)
                {
                    // Opens the settings dialog with all tabs, owned by the host's window handle.
                    m_oPbPub.GUI.ShowAllTabs(pHwnd);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(String.Concat(CLASS_NAME, "ShowSettings"), null, ex);
            }
            return 0;
        }

        [DispId(106)]
        public int ShowBatch2(IntPtr pHwnd)
        {
            try
            {
                if (m_oPbPub != null)
                {
                    // The batch form kind is set on the shared PushbuttonPub before Batch.Show, so
                    // it is in place when the form is shown. ShowBatchRedux differs only in this
                    // value.
                    m_oPbPub.WhichBatchForm = pbBatchForm.pbExisting;
                    m_oPbPub.Batch.Show(pHwnd);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(String.Concat(CLASS_NAME, "ShowBatch"), null, ex);
            }
            return 0;
        }

        [DispId(112)]
        public int ShowBatchRedux(IntPtr pHwnd)
        {
            try
            {
                if (m_oPbPub != null)
                {
                    // Redux variant of ShowBatch2, choosing pbRedux before the same Batch.Show
                    // call. Both methods log under "ShowBatch".
                    m_oPbPub.WhichBatchForm = pbBatchForm.pbRedux;
                    m_oPbPub.Batch.Show(pHwnd);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(String.Concat(CLASS_NAME, "ShowBatch"), null, ex);
            }
            return 0;
        }

        [DispId(107)]
        public int ShowLog2()
        {
            try
            {
                // ShowLog runs on a static member and does not use the instance, but is still
                // gated on m_oPbPub being non-null, like the other methods.
                if (m_oPbPub != null)
                {
                    PushbuttonPub.ShowLog(); // the log window is opened by PushbuttonPub's static ShowLog (IGUITap has none)
                    return 1;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(String.Concat(CLASS_NAME, "ShowLog"), null, ex);
            }
            return 0;
        }

        [DispId(108)]
        public int ShowHelp2()
        {
            try
            {
                if (m_oPbPub != null)
                {
                    // Unlike most dialogs here, help takes no owner window handle.
                    m_oPbPub.GUI.ShowHelp();
                    return 1;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(String.Concat(CLASS_NAME, "ShowHelp"), null, ex);
            }
            return 0;
        }

        [DispId(109)]
        public int ShowAbout2(IntPtr pHwnd)
        {
            try
            {
                if (m_oPbPub != null)
                {
                    // The about box is shown with the host window as its owner.
                    m_oPbPub.GUI.ShowAbout(pHwnd);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(String.Concat(CLASS_NAME, "ShowAbout"), null, ex);
            }
            return 0;
        }

        [DispId(110)]
        public string GetVersion2()
        {
            try
            {
                if (m_oPbPub != null)
                {
                    // The version is static on PushbuttonPub and does not depend on this bridge's
                    // instance.
                    return PushbuttonPub.Version;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(String.Concat(CLASS_NAME, "GetVersion"), null, ex);
            }
            // An empty string signals failure, either a logged exception or a null m_oPbPub.
            return "";
        }
        #endregion
    }
}
