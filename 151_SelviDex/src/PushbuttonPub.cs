using Mirilix.Brewery;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.PathResolvers;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Utilities.UI;
using SelviDex.Batch;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Plugin.Localization;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters;
using System.Threading;

namespace SelviDex
{
    public class PushbuttonPub : MarshalByRefObject
    {

        private const String CLASS_NAME = "PushButtonPub.";
        public static NumberFormatInfo NFI;
        public const String DOUBLE_FORMAT = "0.0000";
        /// <summary>PDF points in an inch.</summary>
        public const double INCH_TO_POINTS = 72.0;
        /// <summary>PDF points in a millimetre.</summary>
        public const double MM_TO_POINTS = 72.0 / 25.4;

        private static BBMsgBox bbMsgBox;

        public static ILogger log; // Needs to be public so that the GUITap can access.

        public static int BatchCompatibilityLevel = 1;
        public static int BatchMaxProcessCount = 10;

        public static string APP_NAME = CoreLoc.Translated.SubProductPlugin;
        private static readonly string PLUGINS_REG_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins";

        /// <summary>
        /// SDK's Copy of the Current plugin.
        /// </summary>
        private APlugin m_oPlugin;
        private IGUITap m_oGUITap;

        private Batch.IBatchCommandManager m_oBatchCmdMan;
        private Batch.IBatchCommandManager m_oBatchCmdManRedux;

        private bool m_bNativeAppIsChild;
        private string m_sAppKey;
        private string m_szPluginName;

        public string PluginName
        {
            get
            {
                return m_szPluginName;
            }
        }
        public string FileName { get; set; }

        internal bool IsChildApp
        {
            get
            {
                return m_bNativeAppIsChild;
            }
        }

        static PushbuttonPub()
        {
            /***********************
            * Static Constructor
            ***********************/
            try
            {
                NFI = (new CultureInfo("en-US", false)).NumberFormat;
            }
            catch { }

            // The logger has to come after the number format because the logger
            // may use SetProfStr and WriteProfStr to update it's initialization.
            try
            {
                log = UtilitiesFactory.Worker.GetLogger();
            }
            catch { }

            try
            {
                WinPDFFactoryBase.Create(true);
            }
            catch { }

            try
            {
                bbMsgBox = new BBMsgBox("SelviDex.Properties.Resources", Assembly.GetExecutingAssembly(), null, APP_NAME, log);
            }
            catch { }

            LoadBatchSettings();

            try
            {
                PreferenceCan.Initialize();
            }
            catch { }
        }

        public static String Version
        {
            get
            {
                // This will for use internally to access the Version string.
                return UtilitiesFactory.Worker.GetBrand().BuildVersion;
            }
        }

        public static bool ShowRegister(nint pHwnd,
                                            pbPluginType pPluginType,
                                            bool pForceDisplay,
                                            string szApplicationName)
        {
            var entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
            var isFirstLaunch = false;

            entitlementService.Reload();
            var pluginLoginResult = 0;

            var PackageStatus = entitlementService.ProductPackageName;

            if (PackageStatus == "Unpaid" || PackageStatus == "None")
            {
                pluginLoginResult = LaunchHelper.LaunchRevuLoginPrompt(pHwnd, false);
                isFirstLaunch = true;
            }
            else
            {
                if (!entitlementService.ValidateEntitlements())
                {
                    pluginLoginResult = LaunchHelper.LaunchRevuLoginPrompt(pHwnd, false);
                    isFirstLaunch = true;
                }
            }

            if (pluginLoginResult == 0)
            {
                if (isFirstLaunch)
                {
                    //We did a first time launch and the revu login succeeded, so we recheck here
                    entitlementService.Reload();
                }
                var result = false;
                switch (pPluginType)
                {
                    case pbPluginType.AutoCAD:
                        result = entitlementService.IsFeatureEnabled("Plugins.AutoCadAddIn");
                        break;
                    case pbPluginType.Revit:
                        result = entitlementService.IsFeatureEnabled("Plugins.RevitAddIn");
                        break;
                    case pbPluginType.NavisWorks:
                        result = entitlementService.IsFeatureEnabled("Plugins.NavisworksAddIn");
                        break;
                    case pbPluginType.SolidWorks:
                        result = entitlementService.IsFeatureEnabled("Plugins.SolidWorksAddIn");
                        break;
                    case pbPluginType.Word:
                        result = entitlementService.IsFeatureEnabled("Plugins.WordAddIn");
                        break;
                    case pbPluginType.Excel:
                        result = entitlementService.IsFeatureEnabled("Plugins.ExcelAddIn");
                        break;
                    case pbPluginType.PowerPoint:
                        result = entitlementService.IsFeatureEnabled("Plugins.PowerPointAddIn");
                        break;
                    case pbPluginType.Outlook:
                        result = entitlementService.IsFeatureEnabled("Plugins.OutlookAddIn");
                        break;
                }
                if (!result)
                {
                    MsgBox(pHwnd, CoreLoc.Translated.StrNotLicensedForSubscription);
                }
                return result;
            }

            return false;
        }


        /// <summary>
        /// Checks the entitlement for any of the given product codes: the codes name the host product by name
        /// (RevuAutoCAD names AutoCAD), and that product's entitlement is checked as above. Codes that name no
        /// host product grant nothing.
        /// </summary>
        public static bool ShowRegister<TProductCode>(nint pHwnd,
                                            HashSet<TProductCode> pProductCodes,
                                            bool pForceDisplay,
                                            string szApplicationName) where TProductCode : struct, Enum
        {
            foreach (TProductCode productCode in pProductCodes)
            {
                foreach (pbPluginType pluginType in Enum.GetValues(typeof(pbPluginType)))
                {
                    if (productCode.ToString().IndexOf(pluginType.ToString(), StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return ShowRegister(pHwnd, pluginType, pForceDisplay, szApplicationName);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Ends a use begun with ShowRegister. ShowRegister only checks the entitlement and takes no
        /// seat, so there is nothing to hand back.
        /// </summary>
        public static void ReleaseLicense()
        {
        }

        /// <summary>
        /// Called by a host add-in when its host closes: ends the licence use of the session.
        /// </summary>
        public static void OnShutdown()
        {
            ReleaseLicense();
        }

        public static System.Windows.Forms.DialogResult MsgBox(
        nint Hwnd, string pMsg
    )
        {
            return bbMsgBox.MsgBox(new WinWrapper(Hwnd), pMsg);
        }

        public static void ShowHelp(System.Windows.Forms.Control pParent, int pHelpId)
        {
            bbMsgBox.ShowHelp(pParent, pHelpId);
        }

        // HelpFileExists and SetHelp (GUI/AdvancedSettingsForm.cs calls them before ShowHelp): like ShowHelp
        // they pass to the message box, which holds the help file.
        public static bool HelpFileExists()
        {
            return bbMsgBox.HelpFileExists();
        }

        public static void SetHelp(string pHelpFile)
        {
            bbMsgBox.SetHelp(pHelpFile);
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PushbuttonPub()
            : base()
        {
            m_oPlugin = null;
            m_oGUITap = null;

            m_bNativeAppIsChild = false;
            m_sAppKey = "";

        }

        public static PushbuttonPub GetRemotePbPub(string[] pluginNames, string productName, string appName, string fileName, PushbuttonPub tempPub = null)
        {
            PushbuttonPub remotePub = null;
            try
            {
                log.Begin("SDK.PushbuttonPub.GetRemotePbPub()");
                //The MarshallByRefMessageSink.GetServerChannelSink():InternalGetRemoteChannelSink threw a null 
                //reference exception if the remoting port could not be opened after 12 tries,  or TimeoutException 
                //if the remoting port could be opened but the __TransparentProxy could not be obtained 
                //(this was information from Microsoft Support)
                int remotingEnabled = 0;
                IBBRegistryKey regKey = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(PLUGINS_REG_KEY);
                if (regKey != null)
                {
                    remotingEnabled = (int)regKey.GetValue("ServerPluginRemoting", 0);
                    regKey.Close();
                }

                if (remotingEnabled == 1)
                {
                    PushbuttonPubServer.CreateServer(appName);
                }

                tempPub = tempPub ?? new PushbuttonPub();
                tempPub.FileName = fileName;

                pbResult result = pbResult.pbNativeAppTypeUnknown;
                result = pbResult.pbCreateNativeAppFailed;
                foreach (var pluginName in pluginNames)
                {
                    result = tempPub.CreateNativeApp(pluginName, productName);
                    if (result == pbResult.pbSuccess)
                    {
                        break;
                    }
                }
                if (result != pbResult.pbSuccess)
                {
                    return null;  //return null, which means unsuccessful load, and there's obvously problem in creating instance for the pbplugin
                }

                if (remotingEnabled == 1)
                {
                    remotePub = PushbuttonPubServer.PbPub(appName);
                }
                if (remotePub == null)
                {
                    remotePub = tempPub;
                }

            }
            catch (Exception e)
            {
                log.Err(null, null, e);
            }
            finally
            {
                log.End();
            }
            return remotePub;
        }


        public PubDoc CreatePubDoc()
        {
            return new PubDoc(null);
        }

        private static BrewStaticFunctions GetBreweryStaticFunctions()
        {
            return new BrewStaticFunctions();
        }

        private string GetTempFolder()
        {
            string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\";
            string temp = folder + "Temp\\Mirilix Software\\";

            if (System.IO.Directory.Exists(temp))
            {
                return temp;
            }
            else
            {
                return folder;
            }
        }

        public int AppConnect(string pAppName,
                      string szPluginName,
                      object pNativeApp)
        {
            /*
            * For Acrobat only.
            */
            try
            {
                // Just to keep in sync with our standard that AppConnect just connects
                //    without fully instanting the plugin, we need for this to just
                //    connect to the native app using SetNativeApp.

                // SetNativeApp.  This will just connect.
                pbResult pbresult = SetNativeApp(pAppName, szPluginName, pNativeApp); // App String

                return (pbresult == pbResult.pbSuccess) ? 1 : 0;
            }
            catch (Exception e)
            {
                log.Err("PushButtonPub.AppConnect", null, e);
            }
            return 0;
        }

        public event Func<PushbuttonPub, string, object, bool, APlugin> OnPluginRequired;
        private APlugin PluginRequired(PushbuttonPub pPushbuttonPub, string AppKey,
            object pNativeApp, bool pNoApp)
        {
            try
            {
                return this.OnPluginRequired?.Invoke(pPushbuttonPub, AppKey, pNativeApp, pNoApp);
            }
            catch (Exception)
            {
                return null;
            }
        }


        public pbResult SetNativeApp(string pAppKey,
                                 string szPluginName,
                                 object pNativeApp)
        {
            pbResult ret = pbResult.pbSuccess;
            try
            {
                log.Begin("SDK.PushbuttonPub.SetNativeApp()");

                GetBreweryStaticFunctions().PageSizeConfigSynchronize();

                m_bNativeAppIsChild = pNativeApp == null;

                m_sAppKey = pAppKey;
                m_szPluginName = szPluginName;

                m_oPlugin = PluginRequired(this, pAppKey, pNativeApp, false) ?? APlugin.CreatePlugin(this, pAppKey, pNativeApp, false);

                if (m_oPlugin == null)
                {
                    ret = pbResult.pbCreateNativeAppPluginFailed;
                }
                else
                {
                    string curlanguage = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                    // if language is the listed unsupported languages; set it to English.
                    if (Array.IndexOf(m_oPlugin.UnSupportedLanguages, curlanguage) >= 0)
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");

                    if (m_bNativeAppIsChild)
                        PushbuttonPubServer.BroadcastPub(this);

                    m_oGUITap = new GUI.GUITap(m_oPlugin);

                    // 
                    // Plugin's Batch command manager
                    //
                    m_oBatchCmdManRedux = new Batch.BatchCommandManagerRedux(this, null);

                    // 
                    // MsgBox stuff.
                    // 
                    bbMsgBox = new BBMsgBox("SelviDex.Properties.Resources", Assembly.GetExecutingAssembly(), m_oPlugin.GetHelpFile(), APP_NAME, log);


                }
            }
            catch (Exception e)
            {
                log.Err(null, null, e);
                ret = pbResult.pbCreateNativeAppPluginFailed;
            }
            finally
            {
                log.End(ret.ToString());

                // close log file if in error state
                if (ret != pbResult.pbSuccess)
                {
                    log.Close();
                }
            }
            return ret;
        }

        public pbResult CreateNativeApp(string pAppKey, string szPluginName)
        {
            log.Debug("SDK.PushbuttonPub.CreateNativeApp()", pAppKey);

            return SetNativeApp(pAppKey, szPluginName, null);
        }


        public pbResult CreateNoApp(string pAppKey,
                                           string szPluginName)
        {
            pbResult ret = pbResult.pbSuccess;

            try
            {

                log.Begin("SDK.PushbuttonPub.CreateNoApp()");

                /////////////////////////////////
                // Make sure it is not a child app
                m_bNativeAppIsChild = false;

                m_sAppKey = pAppKey;
                m_szPluginName = szPluginName;

                m_oPlugin = PluginRequired(this, pAppKey, null, true) ?? APlugin.CreatePlugin(this, pAppKey, null, true);
                if (m_oPlugin == null)
                {
                    ret = pbResult.pbCreateNativeAppPluginFailed;
                }
                else
                {
                    m_oGUITap = new GUI.GUITap(m_oPlugin);

                }

                //
                // MsgBox stuff.
                //
                bbMsgBox = new BBMsgBox("SelviDex.Properties.Resources", Assembly.GetExecutingAssembly(), m_oPlugin.GetHelpFile(), APP_NAME, log);
            }
            catch (Exception e)
            {
                log.Err(null, null, e);
                ret = pbResult.pbCreateNativeAppPluginFailed;
            }
            finally
            {
                log.End(ret.ToString());
            }

            return ret;
        }

        public int AppDisconnect()
        {
            try
            {
                pbResult pbresult = ReleaseNativeApp();
                return (pbresult == pbResult.pbSuccess) ? 1 : 0;
            }
            catch (Exception e)
            {
                log.Err("PushButtonPub.AppDisconnect", null, e);
            }
            return 0;
        }

        public pbResult ReleaseNativeApp()
        {
            pbResult ret = pbResult.pbSuccess;

            try
            {

                log.Begin("SDK.PushbuttonPub.ReleaseNativeApp()");

                if ((m_oPlugin != null) && m_bNativeAppIsChild)
                {
                    m_oPlugin.QuitApp();
                }

                //Set the m_oPlugin to null, so each time a new plugin is created,
                // a new GUI Tap would apply to it as well. 
                m_oPlugin = null;
                m_oGUITap = null;

                //Will remove any live batch jobs from the pushbutton pub
                //when a plug-in is exiting
                GC.Collect();
                GC.WaitForPendingFinalizers();

            }
            catch (Exception e)
            {
                log.Err(null, null, e);
                ret = pbResult.pbNativeAppTypeUnknown;
            }
            finally
            {
                log.End(ret.ToString());
                try
                {
                    log.Close();
                }
                catch (Exception)
                {
                    //NOOP
                }
            }

            return ret;
        }

        public int SaveToPDF(nint pHwnd)
        {
            try
            {
                Plugin.ConvertToPDF(pHwnd);
                return 1;
            }
            catch (Exception e)
            {
                log.Err("PushButtonPub.SaveToPDF", null, e);
            }
            return 0;
        }

        //Added for Word ALT+1 stuff,
        //where the user's Quick Create settings are layouts only (not full docs)
        //and we need the prompt to show up,
        //and then convert only the selected layouts
        public int SaveToPDF(nint pHwnd, String[] pSelectedLayouts)
        {
            int ret = 0;
            try
            {
                Plugin.ConvertToPDF(pHwnd, pSelectedLayouts);
                ret = 1;
            }
            catch (Exception e)
            {
                log.Err("PushButtonPub.SaveToPDF", null, e);
                ret = 0;
            }
            return ret;
        }

        public APlugin Plugin
        {
            get { return m_oPlugin; }
        }

        public IGUITap GUI
        {
            get { return m_oGUITap; }
        }

        public int WhatToPlot ()
        {
            return Plugin.WhatToPlot;
        }

        public int SaveToFileName(nint pHwnd, String pPath, String pFileName, bool pPrompt)
        {
            try
            {
                Plugin.ConvertToPDF(pHwnd, (System.Xml.XmlTextWriter)null, pPath, pFileName, pPrompt);
                return 1;
            }
            catch (Exception e)
            {
                log.Err("PushButtonPub.SaveToPDF", null, e);
            }

            return 0;
        }

        public int ShowBluePrint(nint pHwnd)
        {
            try
            {
                Plugin.BluePrintPDF(pHwnd);
                return 1;
            }
            catch (Exception e)
            {
                log.Err("PushButtonPub.ShowBluePrint", null, e);
            }

            return 0;
        }

        public int ShowSettings(nint pHwnd)
        {
            try
            {
                GUI.ShowAllTabs(pHwnd);
                return 1;
            }
            catch (Exception e)
            {
                log.Err("PushButtonPub.ShowSettings", null, e);
            }
            return 0;
        }

        public static void ShowAbout(nint pHwnd, Mirilix.Core.Utilities.Brand.IAboutInfo pInfo)
        {
            try
            {
                WinWrapper form = new WinWrapper(pHwnd);
                GUI.AboutForm aboutForm = new GUI.AboutForm(pInfo);
                aboutForm.ShowDialog(form);
            }
            catch (Exception e)
            {
                log.Err("SDK.PushbuttonPub.ShowAbout", null, e);
            }
        }

        public IBatchCommandManager Batch
        {
            get { return m_oBatchCmdManRedux; }
        }

        // 116's COM bridge sets it before Batch.Show (ShowBatch2: the existing form, ShowBatchRedux: the
        // Redux one). The batch manager here (Batch, the Redux one) is the only one, so it shows the Redux
        // form either way.
        public pbBatchForm WhichBatchForm { get; set; }

        public int ShowBatchRedux(nint pHwnd)
        {
            try
            {
                Batch.Show(pHwnd);
                return 1;
            }
            catch (Exception e)
            {
                log.Err("PushButtonPub.ShowBatch", null, e);
            }
            return 0;
        }

        // This is a separate function so it is a bit more robust when the log is not open.
        // That way you can call ShowLog even if we failed during startup.
        public static int ShowLog()
        {
            try
            {
                SelviDex.GUI.GUITap.ShowLog(log);
                return 1;
            }
            catch (Exception e)
            {
                log.Err("PushButtonPub.ShowLog", null, e);
            }
            return 0;
        }

        public int ShowHelp2()
        {
            try
            {
                GUI.ShowHelp();
                return 1;
            }
            catch (Exception e)
            {
                log.Err("PushButtonPub.ShowHelp", null, e);
            }
            return 0;
        }

        public int ShowAbout(nint pHwnd)
        {
            try
            {
                GUI.ShowAbout(pHwnd);
                return 1;
            }
            catch (Exception e)
            {
                log.Err("PushButtonPub.ShowAbout", null, e);
            }
            return 0;
        }

        public bool IsPluginInstalled(string pAppKey)
        {
            return APlugin.IsPluginInstalled(pAppKey);
        }

        public static string GetInstallFolder()
        {
            try
            {
                IBBRegistryKey regKey = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(PLUGINS_REG_KEY);
                string installFolder = (string)regKey.GetValue("InstallFolder");
                regKey.Close();
                return installFolder;
            }
            catch (Exception)
            {
                return "Exception";
            }
        }

        private static void LoadBatchSettings()
        {
            try
            {
                IBBRegistryKey regKey = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey(PLUGINS_REG_KEY);
                BatchMaxProcessCount = (int)regKey.GetValue("BatchMaxProcessCount", 10);
                BatchCompatibilityLevel = (int)regKey.GetValue("BatchCompatibilityLevel", 1);
                regKey.Close();
            }
            catch (Exception)
            {
            }
        }

        public static string GetPrinterName()
        {
            try
            {
                SystemPrinter sp = new SystemPrinter();
                sp.SetDriverName("MirilixPSDriver");
                return sp.GetPrinterName();
            }
            catch (Exception)
            {
                return "Exception";
            }
        }

        /// <summary>
        /// This function changes printer settings of Mirilix PS Driver.
        /// </summary>
        /// <param name="dWidth"></param>
        /// <param name="dLength"></param>
        /// <param name="lOrientation"></param>
        /// <param name="lResolution"></param>
        /// <param name="lColor"></param>
        /// <returns>Zero for success; -1 for failure; 1 for setting modified.</returns>
        public static int SetPrinterPageSizeEx(double dWidth, double dLength, int lOrientation, int lResolution, int lColor)
        {
            try
            {
                SystemPrinter sp = new SystemPrinter();
                sp.SetDriverName("MirilixPSDriver");
                return sp.DoSetPageEx(dWidth, dLength, lOrientation, lResolution, lColor);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// This function changes printer settings of Mirilix PS Driver.
        /// </summary>
        /// <param name="dWidth"></param>
        /// <param name="dLength"></param>
        /// <param name="lOrientation"></param>
        /// <param name="lResolution"></param>
        /// <returns>Zero for success; -1 for failure; 1 for setting modified.</returns>
        public static int SetPrinterPageSize(double dWidth, double dLength, int lOrientation, int lResolution)
        {
            return SetPrinterPageSizeEx(dWidth, dLength, lOrientation, lResolution, 2); // Use Grayscale for default.
        }

        /// <summary>
        /// This function specifies whether Mirilix PS Driver prints in color, grayscale, or black and white.
        /// </summary>
        /// <param name="lColor"></param>
        /// <returns>Zero for success; -1 for failure; 1 for setting modified.</returns>
        public static int SetDrawingColor(int lColor)
        {
            try
            {
                SystemPrinter sp = new SystemPrinter();
                sp.SetDriverName("MirilixPSDriver");
                return sp.DoSetDrawingColor(lColor);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        //This function is provided as a matched pair to SetPrinterPageSize, so they come in pairs.
        /// <summary>
        /// This function resets the printer page size for Mirilix PS Driver back to Letter.
        /// </summary>
        /// <returns>Zero for success; -1 for failure; 1 for setting modified.</returns>
        public static int ResetPrinterPageSize()
        {
            try
            {
                SystemPrinter sp = new SystemPrinter();
                sp.SetDriverName("MirilixPSDriver");
                return sp.ResetPageToLetter();
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public static List<Media> GetPrinterForms()
        {
            //Access list of pre-established form sizes available on this printer
            //Return null if cannot be found

            try
            {
                List<Media> forms = new List<Media>();
                SystemPrinter sp = new SystemPrinter();
                int numForms = sp.DoGetForms();
                int id = 0;
                for (int formIndex = 0; formIndex < numForms; formIndex++)
                {
                    id++;
                    uint flag = sp.GetFormFlags(formIndex);
                    //if it is 0 then it is an user-custom form --> user can be changed. 
                    //if it is 2 then is a built-in form and cannot be changed.
                    //The formFlags here filters out the "Printer Default" settings.
                    if (flag == 0 || flag == 2)
                    {
                        double X = sp.GetFormSizeX(formIndex) / 25400d;
                        double Y = sp.GetFormSizeY(formIndex) / 25400d;
                        string formName = sp.GetFormName(formIndex);
                        Media media = new Media("Printer", formName, X, Y, true, MediaUnits.Inches);
                        media.ID = id;
                        bool foundMatch = false;
                        for (int xxx=0; xxx<forms.Count; xxx++)
                        {
                            var f = forms[xxx];
                            if (f.Equals(media))
                            {
                                if (!f.IsMirilix)
                                {
                                    forms[xxx] = media;
                                }
                                foundMatch = true;
                                break;
                            }
                        }
                        if (!foundMatch)
                        {
                            forms.Add(media);
                        }
                    }
                }
                forms.Sort();
                return forms;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
