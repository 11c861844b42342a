/*
 * Detects an AutoCAD LT install and adds or removes the plugin ribbon menu in that install's
 * per-user Support folder. Init checks a support table keyed by class name, the product year and
 * m_sYear, reads Location and ProductName from the LocalMachine key, then keeps the first
 * non-empty RoamableRootFolder from one or more user keys. DeleteMenus and UninstallMenus build
 * their paths from that folder, held in m_sAcadCurrUserPath, so Init has to run before them.
 */
using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using SelviDex;

namespace Mirilix.Admin.Library.Plugin
{
    /// <summary>
    /// AutoCAD LT 2024 Plugin.
    /// </summary>
    public class AutoCAD24LtPlugin : AutoCADLtPlugin
    {
        private const String CUIINVOKER = "CUIInvoker";

        public AutoCAD24LtPlugin(String pAutoCadKeyPath) : 
            base(pAutoCadKeyPath)
        {}

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override Boolean Init()
        {
            // The support table is keyed by this class's name, "AutoCAD24LtPlugin"; with no entry
            // Init returns false before any logging or registry access.
            if (!autoCADPluginSupport.ContainsKey(typeof(AutoCAD24LtPlugin).Name))
            {
                return false;
            }
            String coreConsoleMinSupport = autoCADPluginSupport[typeof(AutoCAD24LtPlugin).Name];
            // The brand's product year and this class's minimum-support entry go to
            // IsPluginSupported, and a false result ends Init the same way.
            String cpdfYear = UtilitiesFactory.Worker.GetBrand().ProductYear;
            if (!IsPluginSupported(coreConsoleMinSupport, cpdfYear))
            {
                return false;
            }

            try
            {
                // An instance whose m_sYear is "2016" is rejected before the registry is read.
                if (m_sYear == "2016")
                {
                    return false;
                }

                AdminManager.log.Begin("AutoCAD24LtPlugin.Init");

                // Check if AutoCAD LT is installed. The LocalMachine check is only necessary on 64 bit machines.
                IBBRegistryKey rk = _registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);
                if (rk != null)
                {
                    m_sAppFolder = (String)rk.GetValue("Location");
                    // A missing or empty Location, or the literal "$empty$", counts as not
                    // installed and leaves m_bIsInitialized unchanged.
                    if (m_sAppFolder != null && m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
                    {
                        m_sProductName = (String)rk.GetValue("ProductName");
                        SetShortNameVersion(defaultShortName);
                        AppendYear(ref m_sProductName);
                        m_sDescription = m_sProductName;

                        // The LocalMachine key is closed once its values are read; rk may then be
                        // reused for the CurrentUser key.
                        rk.Close();

                        // Check for existing menu and associated files.
                        List<IBBRegistryKey> rkList = new List<IBBRegistryKey>();
                        // Outside the SYSTEM account only the current user's key is read; under
                        // SYSTEM, OpenUserSubKey supplies a list that may hold several keys.
                        if (!EnvironmentUtil.IsUserSYSTEM)
                        {
                            rk = (IBBRegistryKey)_registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
                            if (rk != null)
                            {
                                rkList.Add(rk);
                            }
                        } else
                        {
                            rkList = OpenUserSubKey(m_sRegKeyPathCU, false);
                        }

                        Boolean bFound = false;
                        // The first key with a non-empty RoamableRootFolder wins, and every key is
                        // closed either way; keys yielding null, "R:\Root\", "S:\Other\" leave
                        // "R:\Root\". If none is non-empty the field keeps the last value read.
                        foreach (IBBRegistryKey rkDir in rkList)
                        {
                            if (!bFound)
                            {
                                m_sAcadCurrUserPath = (String)rkDir.GetValue("RoamableRootFolder");
                                bFound = !String.IsNullOrEmpty(m_sAcadCurrUserPath);
                            }
                            rkDir.Close();
                        }

                        // "Support\\" is appended with no separator, so "R:\Root\" gives
                        // "R:\Root\Support\pbpdflt.ribbon.cuix"; both selection flags start as
                        // whether that file exists.
                        m_bInitSelected = File.Exists(m_sAcadCurrUserPath + "Support\\pbpdflt.ribbon.cuix");
                        m_bNewSelected = m_bInitSelected;
                        m_bIsInitialized = true;
                    }
                    // When Location fails the check above, this is where the LocalMachine key gets
                    // closed.
                    if (rk != null)
                    {
                        rk.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, and Init returns whatever m_bIsInitialized
                // then holds.
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }

            return m_bIsInitialized;
        }

        /// <summary>
        /// Adds the menus.
        /// </summary>
        public override Boolean AddMenus()
        {
            // Passes the same "Class.Method" label the other methods give log.Begin.
            return DoAddMenus("AutoCAD24LtPlugin.AddMenus");
        }

        /// <summary>
        /// Deletes the menus.
        /// </summary>
        public override Boolean DeleteMenus()
        {
            try
            {
                AdminManager.log.Begin("AutoCAD24LtPlugin.DeleteMenus");

                // Built from the roaming root Init stored; every file below lives in its Support
                // folder.
                String strSupport = m_sAcadCurrUserPath + "Support\\";

                // The legacy deletes are isolated, so a failure among them skips only the
                // remaining legacy files, not the CUIX removal.
                try
                {
                    // Delete legacy files.
                    File.Delete(strSupport + BB_LT_RIBBON_MENU_MNS);
                    File.Delete(strSupport + BB_LT_RIBBON_MENU_MNU);
                    File.Delete(strSupport + BB_LT_RIBBON_MENU_MNR);
                    File.Delete(strSupport + BB_LT_RIBBON_MENU_MNC);
                }
                catch { }

                String originalFile = strSupport + ACAD_MENU_CUI;
                String partialCUIFile = strSupport + BB_LT_RIBBON_MENU_CUIX;

                // The partial CUIX is deleted only after ProcessCUI returns; if it throws, the
                // file stays and false is returned.
                ProcessCUI(originalFile, partialCUIFile, false);

                File.Delete(partialCUIFile);

                return true;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
        }

        /// <summary>
        /// Uninstalls the menus.
        /// </summary>
        public override void UninstallMenus()
        {
            // Depends on Init having stored the roaming root.
            base.DoUninstallMenus(this.m_sAcadCurrUserPath);
        }

        /// <summary>
        /// Gets a string with the specified args in the correct order.
        /// </summary>
        /// <param name="pAcadCUIFile">The path to the AutoCAD menu file.</param>
        /// <param name="pLocation">The path to Revu / Studio.</param>
        /// <param name="pPartialCUIFile">The path to the cui file to install / uninstall.</param>
        /// <param name="pInstall">Set to true to install, false to uninstall.</param> 
        /// <returns>A String with the specified args in the correct order.</returns>
        private String GetArgs(String pAcadCUIFile, String pLocation, String pPartialCUIFile, Boolean pInstall)
        {
            // Joins the flag and three quoted paths with single spaces, location first;
            // GetArgs("C:\m.cuix", "C:\App", "C:\p.cuix", true) gives True "C:\App" "C:\m.cuix"
            // "C:\p.cuix".
            StringBuilder sb = new StringBuilder();

            sb.Append(pInstall);
            sb.Append(' ');
            sb.Append('\"');
            sb.Append(pLocation);
            sb.Append('\"');
            sb.Append(' ');
            sb.Append('\"');
            sb.Append(pAcadCUIFile);
            sb.Append('\"');
            sb.Append(' ');
            sb.Append('\"');
            sb.Append(pPartialCUIFile);
            sb.Append('\"');

            return sb.ToString();
        }
    }
}
