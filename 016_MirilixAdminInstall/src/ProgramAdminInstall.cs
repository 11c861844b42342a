/*
 * Runs the administrative install from the command line with no main window. Main creates the
 * Windows utilities worker, then DoMain sets up Windows Forms and the UI culture and initializes
 * AdminManager. It parses slash-prefixed switches into install settings, starting from defaults,
 * writes a feature safe stamped with the brand's build version, and then has AdminManager load and
 * process the install. Failures inside the install are logged and the log is still ended and
 * closed. Failures outside it are shown in a message box.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.IO;
using Mirilix.Core.Logger;
using Mirilix.Admin.Library;
using Mirilix.Core.Utilities;
using System.Globalization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Features;

namespace Mirilix.Admin.Install
{
    static class ProgramAdminInstall
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment, including for the message box shown on
        /// failure.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // AdminManager reads its logger and brand from the utilities factory's worker; DoMain is a method of its
            // own so that AdminManager's static initializer runs after the worker is made.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            DoMain(args);
        }

        private static void DoMain(string[] args)
        {
            try
            {
                // Both calls must come before any window is created, because
                // SetCompatibleTextRenderingDefault throws once a window exists.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // The UI culture is set only when a language is resolved, and it is set before
                // AdminManager is initialized so later UI can pick it up.
                if (LocalizationUtil.TryProcessLanguage(out CultureInfo culture))
                {
                    CultureInfo.DefaultThreadCurrentUICulture = culture;
                }

                AdminManager.StaticInit();

                // A null owner form is passed because the install runs without a window of its
                // own.
                AdminManager adminV2 = new AdminManager((Form)null);

                try
                {
                    adminV2.IsInstalling = true;

                    AdminManager.log.Begin("AdminInstall.Main");

                    // These defaults stay in effect unless a switch below overrides them, and when
                    // a switch repeats, its last occurrence wins.
                    string bundleYear = string.Empty;
                    bool bShowRevSplash = true;
                    // Is true on a 64-bit OS and false otherwise; only /DVON32 clears it.
                    bool bOverride32 = Environment.Is64BitOperatingSystem ? true : false;
                    bool bDisableAnalytics = false;
                    bool bAllowDesktopRevu = true;
                    bool bDeskStapler = false;
                    bool bSeatsSpecified = true;
                    int iAVSeats = 0;
                    int qLinksEnabled = 0;

                    string defaultPaperSize = null;

                    // The US and Canada always get Letter; other regions get A4 if metric and
                    // Letter if not.
                    string twoLetterISORegionName = RegionInfo.CurrentRegion.TwoLetterISORegionName;
                    if (twoLetterISORegionName == "US" || twoLetterISORegionName == "CA")
                    {
                        defaultPaperSize = "Letter";
                    }
                    else
                    {
                        defaultPaperSize = RegionInfo.CurrentRegion.IsMetric ? "A4" : "Letter";
                    }

                    string ncPath = "";
                    string prefsPath = "";
                    string joPath = "";

                    // Sets all low 16 bits, and stays the feature set unless /FEATURES parses.
                    FeatureSafe.FeatureSafeEnu safeEnu = (FeatureSafe.FeatureSafeEnu)UInt16.MaxValue;

                    if (args != null)
                    {
                        AdminManager.log.Log("CommandLine");

                        int i = 0;
                        foreach (string arg in args)
                        {
                            AdminManager.log.Log("Args[" + i.ToString() + "]= " + arg);
                            i++;

                            string val = null;
                            // Splits at the first colon only, so "/PREFSPATH:C:\x" gives the key
                            // "/PREFSPATH" and the value "C:\x". A switch with no colon keeps val
                            // null.
                            int separatorIndex = arg.IndexOf(':');
                            if (separatorIndex == -1)
                            {
                                separatorIndex = arg.Length;
                            }
                            else
                            {
                                val = arg.Substring(separatorIndex + 1, arg.Length - (separatorIndex + 1));
                            }

                            // Upper-casing the key makes switches case-insensitive: "/dps:A3"
                            // matches "/DPS" with the value "A3". Keys that match no case fall to
                            // default and are ignored.
                            string key = arg.Substring(0, separatorIndex).ToUpper();

                            switch(key)
                            {
                                case "/DVON":
                                    bShowRevSplash = true;
                                    break;
                                case "/DVON32":
                                    bShowRevSplash = true;
                                    bOverride32 = false;
                                    break;
                                case "/DVOFF":
                                    bShowRevSplash = false;
                                    break;
                                case "/IF":
                                    // If val is null or not a number, TryParse fails and sets
                                    // iAVSeats to 0, so "/IF:abc" means 0 seats.
                                    Int32.TryParse(val, out iAVSeats);
                                    break;
                                case "/DPS":
                                    // A value-less "/DPS" sets defaultPaperSize to null, and the
                                    // same holds for the path switches and /YEAR.
                                    defaultPaperSize = val;
                                    break;
                                case "/NCPATH":
                                    {
                                        ncPath = val;
                                        break;
                                    }
                                case "/JOPATH":
                                    {
                                        joPath = val;
                                        break;
                                    }
                                case "/PREFSPATH":
                                    {
                                        prefsPath = val;
                                        break;
                                    }
                                case "/DISABLEANALYTICS":
                                {
                                    bDisableAnalytics = true;
                                    break;
                                }                       
                                case "/NODESKREVU":
                                {
                                    bAllowDesktopRevu = false;
                                    break;
                                }    
                                case "/NOMFP":
                                {
                                    bSeatsSpecified = false;
                                    break;
                                }
                                case "/DESKSTAPLER":
                                    {
                                        bDeskStapler = true;   
                                        break;
                                    }
                                case "/FEATURES":
                                {
                                    int nFeatures;
                                    // If parsing fails, the error is logged and safeEnu keeps its
                                    // earlier value.
                                    if (Int32.TryParse(val, out nFeatures))
                                        safeEnu = (FeatureSafe.FeatureSafeEnu)nFeatures;
                                    else
                                        AdminManager.log.Log("Error Parsing: " + val);
                                    break;
                                }
                                case "/YEAR":
                                {
                                    bundleYear = val;
                                    break;
                                }
                                case "/QLINKOFF":
                                    // /QLINKOFF passes 1 to ProcessInstall; otherwise 0 is passed.
                                    qLinksEnabled = 1;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    // The brand comes from the utilities worker that Main created first.
                    string buildVersion = UtilitiesFactory.Worker.GetBrand().BuildVersion;

                    AdminManager.log.Log("Creating Safe.enx");
                    // The feature safe is written before Load and ProcessInstall run. It uses the
                    // parsed feature set and the build version.
                    FeatureSafe featureSafe = FeatureSafe.Create();
                    featureSafe.SetFeatures(safeEnu);
                    featureSafe.AppVersion = buildVersion;
                    featureSafe.Save("<SAFE_KEY>");
                    AdminManager.log.Log("Safe.enx creation complete");

                    try
                    {
                        // Load runs before ProcessInstall, which takes the parsed settings. Any
                        // exception goes on to the handler below.
                        adminV2.Load();
                        adminV2.ProcessInstall(iAVSeats, bShowRevSplash, bOverride32, defaultPaperSize, ncPath, joPath, prefsPath, false, bDisableAnalytics, bAllowDesktopRevu, bDeskStapler, bundleYear, qLinksEnabled);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                catch (Exception ex)
                {
                    // A logged error ends the install step without a message box, and control
                    // still reaches End and Close.
                    AdminManager.log.Err(null, null, ex);
                }      
                finally
                {
                    // Closes the "AdminInstall.Main" section opened by Begin, on success and on
                    // failure.
                    AdminManager.log.End(null);  //AdminInstall.Main
                }

                // This is reached only when the inner block's handlers complete. If StaticInit or
                // the constructor throws, the log is never closed.
                AdminManager.log.Close();
            }
            catch (Exception ex)
            {
                // Handles failures outside the logged install, such as setup, static init or
                // construction, by showing the message with the general-exception prefix.
                MessageBox.Show(AdminManager.GeneralException + ex.Message, AdminConst.APP_NAME);
            }
        }
    }
}
