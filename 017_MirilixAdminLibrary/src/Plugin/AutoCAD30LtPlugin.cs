/*
 * Handles one LT release that installs a ribbon partial customization file instead of ARX loader
 * entries. Init checks support for the brand's product year and refuses year 2016. It reads the
 * install location and product name from the local-machine key. It stores the first non-empty
 * RoamableRootFolder, from the current user's hive or from every user hive under SYSTEM, in the
 * inherited m_sAcadCurrUserPath. That folder drives everything after Init: selection is the
 * presence of the ribbon file in its Support subfolder, and the menu add, delete and uninstall
 * steps all work under it, so Init must run first.
 */
using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
namespace Mirilix.Admin.Library.Plugin
{
    using System;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Dependencies;
    using System.IO;
    using System.Collections.Generic;

    public class AutoCAD30LtPlugin : AutoCADLtPlugin
    {
        #region CONSTANTS
        private const string CUIINVOKER = "CUIInvoker";
        #endregion

        #region Constructors -----------------------------------------

        /// <summary>
        /// Passes only the key path; the base constructor sets the process list and takes m_sYear
        /// from the brand's product year.
        /// </summary>
        public AutoCAD30LtPlugin(string pAutoCadKeyPath)
            : base(pAutoCadKeyPath)
        { }

        #endregion

        #region Public methods: Implement virtual ---------------------

        public override bool Init()
        {
            if(!autoCADPluginSupport.ContainsKey(typeof(AutoCAD30LtPlugin).Name))
                return false;

            string supportString         = autoCADPluginSupport[typeof(AutoCAD30LtPlugin).Name];
            // The support check uses the brand year read here rather than m_sYear.
            string productYear           = UtilitiesFactory.Worker.GetBrand().ProductYear;

            if(!IsPluginSupported(supportString, productYear))
                return false;

            try
            {
                // A year of "2016" returns false before the registry is read; the finally block
                // still runs.
                if(m_sYear == "2016")
                    return false;

                AdminManager.log.Begin("AutoCAD30LtPlugin.Init");

                IBBRegistryKey regKeyAcadApp = _registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);

                if(regKeyAcadApp != null)
                {
                    // This class reads "Location", while the full-product plugin reads
                    // "AcadLocation".
                    m_sAppFolder = (string)regKeyAcadApp.GetValue("Location");

                    if(m_sAppFolder != null && m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
                    {
                        m_sProductName = (string)regKeyAcadApp.GetValue("ProductName");
                        SetShortNameVersion(defaultShortName);
                        AppendYear(ref m_sProductName);
                        m_sDescription = m_sProductName;
                        regKeyAcadApp.Close();

                        // Both branches fill one list so that a single loop can read and close the
                        // keys.
                        List<IBBRegistryKey> pfKeys = new List<IBBRegistryKey>();
                        if (EnvironmentUtil.IsUserSYSTEM)
                        {
                            pfKeys = OpenUserSubKey(m_sRegKeyPathCU, false);
                        }
                        else
                        {
                            IBBRegistryKey regKeyAcadCU = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
                            if (regKeyAcadCU != null)
                                pfKeys.Add(regKeyAcadCU);
                        }

                        bool bRoamableFound = false;
                        foreach (IBBRegistryKey pfKey in pfKeys)
                        {
                            if (!bRoamableFound)
                            {
                                // Only the first hive with a non-empty value sets the folder, but
                                // every key in the list is closed.
                                m_sAcadCurrUserPath = (string)pfKey.GetValue("RoamableRootFolder");
                                bRoamableFound = !String.IsNullOrEmpty(m_sAcadCurrUserPath);
                            }
                            pfKey.Close();
                        }

                        // No separator is added, so the stored folder must end in a backslash for
                        // the file to be found in Support. Selection rests only on this file, not
                        // on registry menu entries.
                        m_bInitSelected = File.Exists(m_sAcadCurrUserPath + "Support\\pbpdflt.ribbon.cuix");
                        m_bNewSelected = m_bInitSelected;

                        m_bIsInitialized = true;
                    }

                    // Reached on both branches; on the success path the machine key was
                    // already closed above.
                    regKeyAcadApp.Close();
                }
            }
            catch(Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }

            return m_bIsInitialized;
        }

        public override bool AddMenus()
        {
           // The argument is only the log label used by the base DoAddMenus.
           return DoAddMenus("AutoCAD30LtPlugin.AddMenus");
        }

        public override bool DeleteMenus()
        {
            try
            {
                AdminManager.log.Begin("AutoCAD30LtPlugin.DeleteMenus");

                // The list of menus was supposed to go away in AutoCAD R.16 but was retained: on install menu it's also
                // added to list of menus but copying of bitmap icon files is currently by-passed (BB files left in \support folder).
                // Just delete them if found.

                string sAcadSupportFolder = m_sAcadCurrUserPath + "Support\\";

                // File.Delete does not throw for a missing file, so this catch only handles
                // failures such as a missing folder, and one failure skips the deletes after it.
                try
                {
                    File.Delete(sAcadSupportFolder + BB_LT_RIBBON_MENU_MNS);
                    File.Delete(sAcadSupportFolder + BB_LT_RIBBON_MENU_MNU);
                    File.Delete(sAcadSupportFolder + BB_LT_RIBBON_MENU_MNR);
                    File.Delete(sAcadSupportFolder + BB_LT_RIBBON_MENU_MNC);
                }
                catch
                {
                    // Ignore, file won't be there if there are currently no toolbars installed
                }

                string acadMenuFile = sAcadSupportFolder + ACAD_MENU_CUI;
                string partialPDFCuiFile = sAcadSupportFolder + BB_LT_RIBBON_MENU_CUIX;

                // The false flag is the counterpart of the install call in DoAddMenus, which
                // passes true. The partial file is deleted only after this call succeeds, and any
                // failure makes the method return false.
                ProcessCUI(acadMenuFile, partialPDFCuiFile, false);
                File.Delete(partialPDFCuiFile);

            }
            catch(Exception e)
            {
                AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                AdminManager.log.End();
            }

            return true;
        }

        public override void UninstallMenus()
        {
            // Only removes the ribbon file where the folder exists

            DoUninstallMenus(m_sAcadCurrUserPath);

        }

        #endregion

        #region Member methods ----------------------------------------

        /// <summary>
        /// Builds a command line from the install flag followed by three quoted paths, and
        /// Append(bool) writes True or False. For example, installing with location L, main file A
        /// and partial P gives: True "L" "A" "P".
        /// </summary>
        private string GetArgs(string pAcadCUIFile, string pLocation, string pPartialCUIFile, bool pInstall)
        {
            System.Text.StringBuilder sbProcessArgs = new System.Text.StringBuilder();

            sbProcessArgs.Append(pInstall);
            sbProcessArgs.Append(' ');

            sbProcessArgs.Append('"');
            sbProcessArgs.Append(pLocation);
            sbProcessArgs.Append('"');
            sbProcessArgs.Append(' ');

            sbProcessArgs.Append('"');
            sbProcessArgs.Append(pAcadCUIFile);
            sbProcessArgs.Append('"');
            sbProcessArgs.Append(' ');

            sbProcessArgs.Append('"');
            sbProcessArgs.Append(pPartialCUIFile);
            sbProcessArgs.Append('"');

            return sbProcessArgs.ToString();
        }

        #endregion
    }
}
