/*
 * Runs the installer's admin step. It sets up Windows Forms rendering and the UI culture, then
 * initializes AdminManager and turns command-line switches into install options. It then loads the
 * manager, runs the install with those options and synchronizes the page-size configuration.
 * StaticInit runs before the manager is created and before its static log is used. Errors raised
 * during the install go to the log rather than to the screen. Only failures outside that inner
 * block, including setup before logging starts, reach a message box.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

using Mirilix.Core.Utilities;
using Mirilix.Admin.Library;
using Mirilix.Brewery.Printer;
using Mirilix.Core.Utilities.Features;

namespace Mirilix.Admin.Install
{
	static internal class ProgramAdminInstall
    {
        /// <summary>
        /// The main entry point for the install Admin application.
        /// </summary>
        [STAThread]
        public static void DoMain(string[] args)
        {
            try
            {
                // Windows Forms requires compatible text rendering to be set before any window is
                // created, so these calls come first.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // The default UI culture for new threads changes only when a language is resolved;
                // otherwise the system default stays.
                if (LocalizationUtil.TryProcessLanguage(out CultureInfo ci))
                {
                    CultureInfo.DefaultThreadCurrentUICulture = ci;
                }

                AdminManager.StaticInit();

                AdminManager admin = new AdminManager(null);
                try
                {
                    admin.IsInstalling = true;
                    AdminManager.log.Begin("AdminInstall.Main");

                    //------------------------------------
                    // Argument defaults
                    string sn = null;
                    string pk = null;
                    string yearOverride = String.Empty;
                    bool deskViewerOn = true;
                    bool deskViewer32 = Environment.Is64BitOperatingSystem ? true : false;
                    bool quickLaunch = false;
                    bool disableAnalytics = false;
                    bool noDeskRevu = true;
                    bool deskStapler = false;
                    int isFileFolders = 0;
                    int isQuickLaunchOff = 0;
                    string dpsDefaultPageSize = null;
                    string netCachePath = "";
                    string bfxPath = "";
                    string prefsPath = "";
                    FeatureSafe.FeatureSafeEnu features = FeatureSafe.FeatureSafeEnu.All;

                    // US and Canada default to Letter even though Canada is metric; other regions
                    // get A4 if metric, else Letter. A /DPS switch overrides this.
                    var currentRegion = System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;
                    if (currentRegion == "US" || currentRegion == "CA")
                        dpsDefaultPageSize = "Letter";
                    else
                        dpsDefaultPageSize = System.Globalization.RegionInfo.CurrentRegion.IsMetric ? "A4" : "Letter";
                    
                    if (args != null)
                    {
                        AdminManager.log.Log("CommandLine");
                        int cc = 0;
                        foreach (string it in args)
                        {
                            // The product key value is masked in the log. The prefix check ignores
                            // case, matching the uppercased token parsing below.
                            if (it.StartsWith("/PK:", StringComparison.OrdinalIgnoreCase))
                            {
                                AdminManager.log.Log("Args[" + cc + "]= /PK:*****-*******");
                            }
                            else
                                AdminManager.log.Log("Args[" + cc + "]= " + it);

                            ++cc;

                            //----------------------------------------
                            string restOfTokenStr = null;
                            // Each argument is split at its first colon, so "/NCPATH:C:\cache"
                            // gives token "/NCPATH" and value "C:\cache", with later colons kept
                            // in the value. An argument without a colon keeps the value null and
                            // uses the whole string as the token.
                            int tokenTrimPoint = it.IndexOf(':');
                            if (tokenTrimPoint == -1)
                            {
                                tokenTrimPoint = it.Length;
                            }
                            else
                            {
                                restOfTokenStr = it.Substring(tokenTrimPoint + 1, it.Length - (tokenTrimPoint + 1));
                            }
                            // Uppercasing lets switches match in any case. Tokens not listed below
                            // fall through the switch and are ignored.
                            string tokenStr = it.Substring(0, tokenTrimPoint).ToUpper();

							switch (tokenStr)
                            {
                                case "/SN":
                                    sn = restOfTokenStr;
                                    break;
                                case "/PK":
                                    pk = restOfTokenStr;
                                    break;
                                case "/DVON":
                                    deskViewerOn = true;
                                    break;
                                case "/DVON32":
                                    deskViewerOn = true;
                                    deskViewer32 = false;
                                    break;
                                case "/DVOFF":
                                    deskViewerOn = false;
                                    break;
                                case "/IF":
                                    // A missing or non-numeric value leaves isFileFolders at 0,
                                    // because TryParse writes 0 on failure.
                                    int.TryParse(restOfTokenStr, out isFileFolders);
                                    break;
                                case "/DPS":
                                    dpsDefaultPageSize = restOfTokenStr;
                                    break;

                                case "/NCPATH":
                                    netCachePath = restOfTokenStr;
                                    break;
                                case "/JOPATH":
                                    bfxPath = restOfTokenStr;
                                    break;
                                case "/PREFSPATH":
                                    prefsPath = restOfTokenStr;
                                    break;

                                case "/QL":
                                    quickLaunch = true;
                                    break;
								case "/DISABLEANALYTICS":
									disableAnalytics = true;
									break;
								case "/NODESKREVU":
                                    noDeskRevu = false;
                                    break;
                                case "/DESKSTAPLER":
                                    deskStapler = true;
                                    break;
                                case "/FEATURES":
                                    int features2;
                                    // The integer is cast straight to the enum with no range
                                    // check. A non-numeric value is logged and the default All is
                                    // kept.
                                    if (int.TryParse(restOfTokenStr, out features2))
                                    {
                                        features = (FeatureSafe.FeatureSafeEnu)features2;
                                    }
                                    else
                                    {
                                        AdminManager.log.Log("Error Parsing: " + restOfTokenStr);
                                    }
                                    break;
                                case "/YEAR":
                                    // Without /YEAR, the override stays an empty string when
                                    // passed to ProcessInstall.
                                    yearOverride = restOfTokenStr;
                                    break;
                                case "/QLINKOFF":
                                    isQuickLaunchOff = 1;
                                    break;
                            }
                        }
                    }

                    //------------------------------------
                    // Do the work

                    try
                    {
                        // Silent mode is chosen only when /SN gave a value exactly 7 characters
                        // long. For example, "/SN:1234567" runs silently, while "/SN:123" or no
                        // /SN does not.
                        admin.Silent = (sn != null && sn.Length == 7);
                        // Load must precede ProcessInstall, and page sizes are synchronized only
                        // after the install returns without throwing.
                        admin.Load();
                        admin.ProcessInstall(isFileFolders, deskViewerOn, deskViewer32, dpsDefaultPageSize, netCachePath, bfxPath,
                                               prefsPath, quickLaunch, disableAnalytics, noDeskRevu, deskStapler, yearOverride, isQuickLaunchOff);
                        PageSizeConfig.Synchronize();
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                catch (Exception ex)
                {
                    // Every install failure lands here and is logged. The finally then closes the
                    // log section whether or not the install succeeded.
                    AdminManager.log.Err(null, null, ex);
                    // do NOT user MessageBox.Show to log errors during Setup because Setup will exit.
                }
                finally
                {
                    AdminManager.log.End();
                }

                // This is reached after the inner handlers, so the log is closed whether the
                // install succeeded or failed, unless logging itself throws.
                AdminManager.log.Close();
            }
            catch (Exception ex)
            {
                // This is reached when setup before the inner block throws (visual styles,
                // culture, StaticInit, the constructor) or when logging throws. The message is the
                // general-exception text followed by the exception's message, under the
                // application name.
                MessageBox.Show(AdminManager.GeneralException + ex.Message, AdminConst.APP_NAME);
            }
        }
    }
}
