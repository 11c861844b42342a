/*
 * Runs an administration tool from the command line. Main creates the utilities factory worker,
 * then DoMain turns on DPI awareness, applies any chosen UI language and initializes AdminManager
 * before reading the arguments. If at least two installed versions are known, the arguments allow
 * it and this build is not the newest, the command line is handed to the copy installed for the
 * newest version and this process stops. Otherwise the first argument picks one operation, most of
 * which build an AdminManager, call Load, change printer, default-viewer, setup, shortcut or
 * settings state and often Save. The static log on AdminManager is shared by every step.
 */
#region Using Directives

using System;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Admin.Library;
using Mirilix.Admin.Properties;
using Microsoft.Win32;

#endregion // Using Directives

namespace Mirilix.Admin
{
  /// <summary>
  /// All members are static: the entry point, the argument dispatch and the helpers that find and
  /// start another installed copy of the tool.
  /// </summary>
  public class FormPbMngr
  {
		#region Methods

    // Shows commandline help in a Text file
		static void ShowCmdLineHelp()
			{
			// Any failure while writing or opening the help file is swallowed, so the help command
			// then ends without any message.
			try
				{
				// The file goes into the user's temp folder under a fixed name and is overwritten
				// each time, since the writer is opened with append set to false.
				string filename = Path.Combine(Path.GetTempPath(), "PBAdmin Help.Txt");
				StreamWriter sw = new StreamWriter(filename, false, Encoding.ASCII);
				sw.WriteLine("Mirilix Administrator help");
        sw.WriteLine();
				sw.WriteLine("/help  or /?                  Shows command line help for PbMngr5.exe.");
				sw.WriteLine("/printername                  Displays the printer name used by Mirilix Revu");
        sw.WriteLine("/printerdpi <number>          Sets the default DPI of the Mirilix PDF printer");
				sw.WriteLine("/reinstallptr                 Reinstalls the Mirilix Printer.");
				sw.WriteLine("/uninstallptr                 Uninstalls the Mirilix Printer.");
        sw.WriteLine("/dvon                         Makes Mirilix Revu the default pdf editor.");
        sw.WriteLine("/dvoff                        Resets the default pdf editor.");
        sw.WriteLine();
        sw.WriteLine("/reset                        Resets Revu settings. Make sure to back up settings before.");
        sw.WriteLine("                                        Ex: C:\\Program Files\\Mirilix Software\\Mirilix Revu\\20\\Revu\\\"PbMngr5.exe\" /reset - Resets Revu settings");
        sw.WriteLine("/backup <zipfile>             Backs up Revu settings.");
        sw.WriteLine("                                        Ex: C:\\Program Files\\Mirilix Software\\Mirilix Revu\\20\\Revu\\\"PbMngr5.exe\" /backup \"C:\\backup.zip\" - Creates zipped file named Backup in root of C:\\");
        sw.WriteLine("/restore <zipfile>            Restores Revu settings.");
        sw.WriteLine("                                        Ex: C:\\Program Files\\Mirilix Software\\Mirilix Revu\\20\\Revu\\\"PbMngr5.exe\" /restore \"C:\\backup.zip\" - Restores Revu settings from zipped file named backup.zip in root of C:\\");
				sw.WriteLine("/setup [parameters]           Setup is used to initialize the Mirilix Revu products.");
				sw.WriteLine("        /DVON                 Makes Mirilix Revu the default pdf editor.");
				// An 8-byte pointer means this process runs as 64-bit, and only then is the 32-bit
				// default-viewer switch listed.
				if (IntPtr.Size == 8)
					{
					sw.WriteLine("        /DVON32               Makes Mirilix Revu 32 bit the default pdf editor.");
					}
				sw.WriteLine("        /DVOFF                Resets the default pdf editor.  Required parameter to avoid changing default viewer to Revu.");
				sw.WriteLine("        /IF:<flags>           Bitwise flags to install plugins into:");
				sw.WriteLine("                                Office(1), AutoCad(2), AutoCad Lt(4), SolidWorks(8), Revit(16),");
				sw.WriteLine("                                IE(32), ProjectWise(64), Outlook(128), Sketchup(256)");
        sw.WriteLine("        /DPS:[A4 or Letter]   Default page size to use with Mirilix PDF printer.");
        sw.WriteLine("        /NCPATH:<path>        Netconfig path.");
        sw.WriteLine("        /JOPATH:<path>        Job options path.");
        sw.WriteLine("        /PREFSPATH:<path>     Path to a Mirilix Revu preferences setup file.");
        sw.WriteLine("        /QLINKOFF             Disable Excel Live Link Plugin.");
				sw.WriteLine("        /QLINKON              Enable Excel Live Link Plugin.");
        sw.WriteLine();
        sw.WriteLine("/latest                      Use the latest installed version of Mirilix Administrator to execute the commandline.");
				sw.Flush();
				sw.Close();
        // Starting a document path hands it to the shell, which opens it in the program associated
        // with .txt files.
        Process.Start(filename);
				}
			catch
				{
				}
			}

		[STAThread]
		static void Main(string[] args)
		{
			// AdminManager reads its logger and brand from the utilities factory's worker; DoMain is a method of its
			// own so that AdminManager's static initializer runs after the worker is made.
			Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
			DoMain(args);
		}

    // Main body of Administrator code
		[STAThread]
		static void DoMain(string[] args)
		{
			try
				{
				// DPI awareness is requested before any window is created, and only on Vista or
				// newer.
				if (FormsUtil.IsVistaOrNewer)
					User32.SetProcessDPIAware();
				CultureInfo culture;
				// A chosen language becomes the default UI culture for every thread, which decides
				// the language of resource strings such as the error text shown at the bottom.
				if (LocalizationUtil.TryProcessLanguage(out culture))
					CultureInfo.DefaultThreadCurrentUICulture = culture;

				// StaticInit must run before the relaunch check, which reads AdminManager's log
				// and its list of installed versions.
				AdminManager.StaticInit();

				// When the command line was handed to another installed copy, that copy does the
				// work and this process stops without running any command.
				bool ZenvaNorFound = CheckExecLatestZenvaNor(args);

				if (ZenvaNorFound)
					return;

				try
					{
					#region Log argumets for debugging

					// This Begin is paired with the End in the finally block, which still runs
					// when a case returns early.
					AdminManager.log.Begin("FormPbMngr.Main");

					// Log arguments if any
					if (args != null && args.Length > 0)
						{
						AdminManager.log.Log("CommandLine");
						for (int i = 0; i < args.Length; i++)
							{
							AdminManager.log.Log("Args[" + i + "]= " + args[i]);
              }
            }
					#endregion // Log argumets for debugging

					#region process command line

					if (args != null && args.Length > 0)
						{
						// Only the first argument picks the command and is matched without regard
						// to case; later arguments are read only by the case that needs them.
						string arg = args[0];
						string argLower = arg.ToLower();

						switch (argLower)
							{
							// /HELP Shows the command line help
							case "/help":
							case "/?":
								ShowCmdLineHelp();
								break;

              // /UNINSTALL Used by Plugins Admin to do the uninstall (i.e. Original Product (PbMngr5.exe /uninstall), LastInstalledPluginVersion
              case "/uninstall" :
                AdminManager administratorobject1 = new AdminManager(null);
                administratorobject1.Silent = true;
                administratorobject1.Load();
                administratorobject1.ProcessUninstall();
                break;


              // /PRINTERNAME Displays the printer name
              case "/printername":
                // The variable declared under /uninstall is reused here and in later cases,
                // because every section of a switch shares one scope.
                administratorobject1 = new AdminManager(null);
                administratorobject1.Load();
                administratorobject1.ManagePrinter.ShowPrinterName(null);
                break;

              // /PRINTERDPI Sets the default printer DPI of the Mirilix PDF printer
              case "/printerdpi":
                // A missing or non-numeric value falls back to 600.
                int dpi = 600;
                // TryParse sets dpi to 0 when it fails, which is why the fallback is assigned
                // again; any integer is passed on as parsed, e.g. /printerdpi 1200 passes 1200.
                if (args.Length > 1 && !Int32.TryParse(args[1], out dpi))
                   dpi = 600;
                administratorobject1 = new AdminManager(null);
                administratorobject1.Load();
                administratorobject1.ManagePrinter.SetPrinterDPI(dpi);
                break;

              // /REVUYEAR <year> Used by RevuManager to spawn a new registry set (i.e. 2015, 2017, 2018) for Revu/RevuCAD-2015 or 32/64 bit
              case "/revuyear":
                string revuyear = null;
                // Without a year the case breaks before an AdminManager is created, so nothing is
                // changed.
                if (args.Length > 1) revuyear = args[1];
                else break;
                administratorobject1 = new AdminManager(null);
                administratorobject1.Load();
                administratorobject1.SetRevuVersion(revuyear);
                administratorobject1.Save();
                break;

              // /SBSREPAIR Used during repair of 32-bit and 64-bit installs to set the file associations to 2015 or the other
              case "/sbsrepair":
                administratorobject1 = new AdminManager(null);
                administratorobject1.Load();
                // Two rounds of pumping window messages and sleeping one second, with a forced
                // collection and a finalizer wait between them, give about two seconds for pending
                // messages and finalizers to run before the next step.
                Application.DoEvents(); Thread.Sleep(1000); GC.Collect(); GC.WaitForPendingFinalizers(); Application.DoEvents(); Thread.Sleep(1000);
                // Shortcuts are moved only when no 2015 version is listed among the installed
                // versions.
                if (AdminManager.RevuVersions.Contains("2015") == false)
                  administratorobject1.MoveOldShortcuts(false, true);
                administratorobject1.RevuDefaultPDFViewer = true;
                break;

              // /REINSTALLPTR reinstall the printer
              case "/reinstallptr":
                administratorobject1 = new AdminManager(null);
                administratorobject1.Load();
                // The printer is removed first, then the same pause as in /sbsrepair runs before
                // the new install is attempted.
                administratorobject1.ManagePrinter.PrinterUninstall(false);
                Application.DoEvents(); Thread.Sleep(1000); GC.Collect(); GC.WaitForPendingFinalizers(); Application.DoEvents(); Thread.Sleep(1000);
                // Only a successful install synchronizes the page-size configuration; either
                // outcome is reported on standard output.
                if (administratorobject1.ManagePrinter.PrinterInstall(null))
                  {
                  Mirilix.Brewery.Printer.PageSizeConfig.Synchronize();
                  Console.Out.WriteLine( "Reinstall Printer Success" );
                  }
                else Console.Out.WriteLine( "Reinstall Printer Failed" );
                break;

							// /UNINSTALLPTR uninstall the printer
							case "/uninstallptr":
                administratorobject1 = new AdminManager(null);
                administratorobject1.Load();
								administratorobject1.ManagePrinter.PrinterUninstall(false);
								// Have to set this to true or it will reinstall
								administratorobject1.NoInstallPrinter(true);

								// need to force monitor restart to ensure ptr removed
                administratorobject1.ManagePrinter.MonitorRestart(ManagePrinter.PrintMonitorKillTypes.KillAll);
								break;

							// /DVON Revu becomes the default PDF viewer
							case "/dvon":
								// This switch clears any per-user choice and targets the 64-bit
								// build; the /dvon32 case below differs only in IsRevu64Bit.
								AdminManager DVOnAdminMngr = new AdminManager(null);
								DVOnAdminMngr.Silent = true;
								DVOnAdminMngr.Load();
								DVOnAdminMngr.IsRevuChecked = true;
                DVOnAdminMngr.IsRevu64Bit = true;
								DVOnAdminMngr.ForceClearUserChoice = true;
								DVOnAdminMngr.Save();
								// A return skips the shared Close after the dispatch, so the log
								// is closed here; the finally block's End still runs afterwards.
								AdminManager.log.Close();
								return;

              // /DVON32 32 bit Revu becomes the default PDF viewer
              case "/dvon32":
                DVOnAdminMngr = new AdminManager(null);
                DVOnAdminMngr.Silent = true;
                DVOnAdminMngr.Load();
                DVOnAdminMngr.IsRevuChecked = true;
                DVOnAdminMngr.IsRevu64Bit = false;
                DVOnAdminMngr.ForceClearUserChoice = true;
                DVOnAdminMngr.Save();
                AdminManager.log.Close();
                return;

  						// /DVOFF Resets the default PDF viewer
							case "/dvoff":
								AdminManager DVOffAdminMngr = new AdminManager(null);
								DVOffAdminMngr.Silent = true;
								DVOffAdminMngr.Load();
								// Only IsRevuChecked is cleared; the bitness and user-choice flags
								// are left as Load set them.
								DVOffAdminMngr.IsRevuChecked = false;
								DVOffAdminMngr.Save();
								AdminManager.log.Close();
								return;

              // /SETUP to run partial setup
              case "/setup":
								bool bRevuDefaultPDFViewer = true;
                // The default bitness follows the operating system, so a 64-bit Windows starts
                // with the 64-bit build and only /DVON32 turns it off.
                bool bRevu64Bit = Environment.Is64BitOperatingSystem ? true : false;
								bool bDisableAnalytics = false;
                bool bDeskRevu = true;
								bool bDeskStapler = false;
                bool bNoMFP = true;
								int pluginFeatures = 0;
								int skipInstallPrinterParameter = 0;
								string defaultPageSize = "Letter";
								string netConfigPath = "";
								string jobOptionsPath = "";
								string prefsPath = "";
								// Without /YEAR the year comes from the running build's brand.
								string revuYear = UtilitiesFactory.Worker.GetBrand().ProductYear;
								bool send2PtrCmd = false;

								for (int j = 1; j < args.Length; j++)
									{
									string parameter = args[j];
									string value = null;
									// Parameters start after /setup and are split at their first
									// colon: for /DPS:A4 the name is /DPS and the value A4,
									// /NCPATH:C:\cfg keeps C:\cfg whole, and /DVON has no colon,
									// so the whole text is the name and the value stays null.
									int colonIndex = parameter.IndexOf(':');
									if (colonIndex == -1)
										{
										colonIndex = parameter.Length;
										}
									else
										{
										value = parameter.Substring(colonIndex + 1, parameter.Length - (colonIndex + 1));
										}

									string paramID = parameter.Substring(0, colonIndex).ToUpper();
									// Names are uppercased, so they match in any case; unknown
									// names are ignored, and a later flag overrides an earlier
									// one, e.g. /DVON32 /DVOFF ends with the viewer switch off and
									// bitness still 32.
									switch (paramID)
										{
										case "/DVON":
											bRevuDefaultPDFViewer = true;
											break;
										case "/DVOFF":
											bRevuDefaultPDFViewer = false;
											break;
                    case "/DVON32":
                      bRevuDefaultPDFViewer = true;
                      bRevu64Bit = false;
                      break;
                    case "/IF":
											// The whole original argument list goes to the plugins
											// administrator once, even when several of /IF,
											// /QLINKON or /QLINKOFF are present.
											if (!send2PtrCmd)
												AdminManager.SendToMirilixPluginsAdministrator(args);
											send2PtrCmd = true;
											break;
										case "/DPS":
											defaultPageSize = value;
											break;
										case "/NCPATH":
											netConfigPath = value;
											break;
										case "/JOPATH":
											jobOptionsPath = value;
											break;
										case "/PREFSPATH":
											prefsPath = value;
											break;
										case "/DISABLEANALYTICS":
											bDisableAnalytics = true;
											break;
                    case "/NODESKREVU":
                      bDeskRevu = false;
                      break;
										case "/DESKSTAPLER":
											bDeskStapler = true;
											break;
                    case "/YEAR":
                      // GetYear may return an empty string for years before 2016, which then
                      // reaches ProcessInstall as the year.
                      revuYear = GetYear(value);
                      break;
										case "/QLINKOFF":
										case "/QLINKON":
											if (!send2PtrCmd)
												AdminManager.SendToMirilixPluginsAdministrator(args);
											send2PtrCmd = true;
											break;
                    case "/NOMFP":
                      // The default is true, and /NOMFP turns it to false.
                      bNoMFP = false;
                      break;
										}
									}

								// Once anything went to the plugins administrator, the local
								// install is skipped entirely, even when other setup flags were
								// given.
								if (send2PtrCmd)
									return;

								AdminManager adminMngrF = new AdminManager(null);
								adminMngrF.Silent = true;
								adminMngrF.Load();
								adminMngrF.ProcessInstall(skipInstallPrinterParameter, bRevuDefaultPDFViewer, bRevu64Bit,
									defaultPageSize, netConfigPath, prefsPath, bDisableAnalytics, bDeskRevu, bDeskStapler, revuYear, pluginFeatures, bNoMFP);
								break;

              // /RESET Resets Revu settings
              case "/reset":
                AdminManager adminMngrResetSettings = new AdminManager(null);
                adminMngrResetSettings.Silent = true;
                adminMngrResetSettings.Load();
                // Settings are reset for the running build's product year, not for a year taken
                // from the arguments.
                adminMngrResetSettings.ResetRevuSettings(UtilitiesFactory.Worker.GetBrand().ProductYear, true);
                adminMngrResetSettings.Save();
                AdminManager.log.Close();
                return;

              // /BACKUP Backs up Revu settings
              case "/backup":
                // Without a path argument the case returns having done nothing; the path must end
                // in .zip, compared case-sensitively, so C:\backup.ZIP is refused.
                if (args.Length > 1)
                  {
                  if (args[1].EndsWith(".zip"))
                    {
                    AdminManager adminMngrBackupSettings = new AdminManager(null);
                    adminMngrBackupSettings.Silent = true;
                    adminMngrBackupSettings.Load();
                    adminMngrBackupSettings.BackupRevuSettings(args[1]);
                    adminMngrBackupSettings.Save();
                    AdminManager.log.Close();

                    }
                  else
                    {
                    Console.WriteLine("Zip file is not correct!");
                    }
                  }

                return;

              // /RESTORE Restores Revu settings
              case "/restore":
                if (args.Length > 1)
                  {
                  string path = args[1];
                  if (path.EndsWith(".zip"))
                    {
                    // Unlike /backup, a restore also needs the zip file to exist before any
                    // AdminManager is created.
                    if (File.Exists(path))
                      {
                      AdminManager adminMngrRestoreSettings = new AdminManager(null);
                      adminMngrRestoreSettings.Silent = true;
                      adminMngrRestoreSettings.Load();
                      adminMngrRestoreSettings.RestoreRevuSettings(args[1]);
                      adminMngrRestoreSettings.Save();
                      AdminManager.log.Close();
                      }
                    else
                      {
                      Console.WriteLine("File path is not correct!");
                      }
                    }
                  else
                    {
                    Console.WriteLine("Zip file is not correct!");
                    }
                  }
                return;

              // /MOVESHORTCUTS When true moves Start menu shortcuts from Revu 2017 down to Revu 2015.
              case "/moveshortcuts":
                {
                  AdminManager administratorobject = new AdminManager(null);
                  administratorobject.Silent = true;
                  administratorobject.Load();
                  if (args.Length > 1)
                    {
                    // Any second argument except a single dash passes true, as does having none;
                    // /moveshortcuts - passes false.
                    administratorobject.MoveOldShortcuts(args[1] != "-", false);
                    }
                  else
                    {
                    administratorobject.MoveOldShortcuts(true, false);
                    }
                  AdminManager.log.Close();
                  return;
                  }

              // /startsbsbbprint - Starts the side-by-side latest bbprint process.
              case "/startsbsbbprint":
                {
                  AdminManager administratorobject = new AdminManager(null);
                  administratorobject.Load();
                  // This case neither sets Silent nor closes the log itself and ends with break,
                  // so the shared Close after the dispatch runs.
                  administratorobject.StartLatestRemainingBBPrint();
                }
                break;

              // /FIXSBSFILEASSOC - Fix the side-by-side file associations, allows Revu to open without queueing to open the file
              case "/fixsbsfileassoc":
                {
                  AdminManager administratorobject = new AdminManager(null);
                  administratorobject.Silent = true;
                  administratorobject.Load();
                  administratorobject.FixSideBySideFileAssociations();
                  AdminManager.log.Close();
                  return;
                  }

							default:
								break;
							}
						}

					#endregion // process command line
					}
				catch (Exception ex)
					{
					// Errors in any command are only logged; the message box below catches
					// failures from the startup steps or from the log calls themselves.
					AdminManager.log.Err(null, null, ex);
					}
				finally
					{
					AdminManager.log.End();
					}

				AdminManager.log.Close();
				}
			catch (Exception ex)
				{
				// The text is the localized general-error message followed by the exception
				// message, titled with the application name.
				MessageBox.Show(Resources.ErrorGeneralException + ex.Message, AdminConst.APP_NAME);
				}
			}
		/// <summary>
		/// Turns a /YEAR value into the year used for settings: empty input gives the running
		/// build's year and 2016 or later is returned as given.
		/// </summary>
		private static string GetYear(string pYear)
			{
				if (String.IsNullOrEmpty(pYear))
					{
						return UtilitiesFactory.Worker.GetBrand().ProductYear;
					}
				String result = String.Empty;
				try
					{
						// Text that is not a number throws here, is logged by the catch and yields
						// an empty string.
						int yearValue = Convert.ToInt32(pYear);
						if (yearValue >= 2016)
							{
							// pbSettings and pbUser will be in version folder
							return pYear;
							}
						// For a numeric year below 2016 the plugins key is read, but every branch
						// from here keeps result empty, so any such year returns an empty string.
						Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Plugins");
						if (key == null)
							{
							return result;
							}
						// GetValue returns the null default when the value is missing; a value
						// stored as a non-string type makes the cast throw into the catch.
						String VersionPlugin = (String)key.GetValue("VersionPlugin", null);
						if (!String.IsNullOrEmpty(VersionPlugin))
							{
							String year = String.Empty;
							int endIndex = VersionPlugin.IndexOf('.');
							if (endIndex > 0)
								{
								// The digits before the first dot get a 20 prefix, so a
								// VersionPlugin of 15.2 gives 2015; with no dot, or a dot at index
								// 0, the comparison is skipped.
								year = "20" + VersionPlugin.Substring(0, endIndex);
								if (pYear == year)
									{
									// do not need to add the year subkey. Use the old 2015 / 2016 settings
									result = String.Empty;
									}
								}
							}
						key.Close();
					}
				catch (Exception ex)
					{
					AdminManager.log.Err(null, null, ex);
					}
				return result;
			}

    /// <summary>
    /// Reads the install folder for the given year under HKLM; Registry.GetValue returns the empty
    /// default when the value is missing and null when the key does not exist, and the caller
    /// treats both as not installed.
    /// </summary>
    static string GetPbPushInstalledFolder( string revuYear)
      {
        string keyname = $@"HKEY_LOCAL_MACHINE\{string.Format(AdminConst.REG_KEY_PLUGINS_FMT, revuYear)}";
        string path = (string)Microsoft.Win32.Registry.GetValue(keyname, "InstallFolder", "");
        return path;
      }

    /// <summary>
    /// Starts the administrator executable in that year's install folder, with that folder as the
    /// working directory and the arguments rebuilt into one command line. It returns false when no
    /// folder is registered, when no process is started, or when anything throws, which is logged;
    /// true only means the process started, and it is waited on only when waitForExit is set.
    /// </summary>
    private static bool ExecOtherZenvaNor(string revuYear, string[] Params, bool waitForExit = false)
      {
      try
        {
        string installDir = GetPbPushInstalledFolder(revuYear);
        if (string.IsNullOrEmpty(installDir))
          {
          return false;
          }

        string pbmngrExe = Path.Combine(installDir, "PbMngr5.exe");
        ProcessStartInfo startInfo = new ProcessStartInfo();
        startInfo.FileName = pbmngrExe;
        startInfo.WorkingDirectory = installDir;
        startInfo.Arguments = BuildArguments(Params);

        Process process = Process.Start(startInfo);
        if (process == null) return false;
        if (waitForExit)
          {
          process.WaitForExit();
          }
        }
      catch (Exception ex)
        {
        AdminManager.log.Err("FormPbMngr.ExecOtherZenvaNor", null, ex);
        return false;
        }
      return true;
      }

    // Builds a command line that hands every non-empty argument over unchanged
    private static string BuildArguments(string[] Params)
      {
      StringBuilder sb = new StringBuilder();
      foreach (string param in Params)
        {
        // Empty arguments are dropped, which also removes the /latest entry that the relaunch
        // check blanked.
        if (string.IsNullOrEmpty(param))
          continue;
        if (sb.Length > 0)
          sb.Append(' ');
        // Arguments without space, tab or quote go through as they are; backslashes in them need
        // no escaping, because under the Windows argument-splitting rules they are only special
        // before a quote.
        if (param.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
          {
          sb.Append(param);
          continue;
          }
        // Inside quotes, a run of backslashes is doubled plus one when a quote follows and kept as
        // it is otherwise, e.g. a"b becomes "a\"b".
        sb.Append('"');
        int backslashes = 0;
        foreach (char ch in param)
          {
          if (ch == '\\')
            {
            backslashes++;
            continue;
            }
          if (ch == '"')
            sb.Append('\\', backslashes * 2 + 1);
          else
            sb.Append('\\', backslashes);
          sb.Append(ch);
          backslashes = 0;
          }
        // Trailing backslashes are doubled so the closing quote stays unescaped, e.g. C:\my dir\
        // becomes "C:\my dir\\".
        sb.Append('\\', backslashes * 2);
        sb.Append('"');
        }
      return sb.ToString();
      }

    /// <summary>
    /// Decides whether to pass this command line to the newest installed version and starts it if
    /// so. It returns false, leaving this process to do the work, when fewer than two versions are
    /// known, when arguments are given without /latest, when this build is already the newest, or
    /// on an exception; otherwise it returns whether the start succeeded.
    /// </summary>
    private static bool CheckExecLatestZenvaNor(string[] args)
      {
      bool result = false;
      bool IsLatest = true;
        try
        {
        AdminManager.log.Begin("FormPbMngr.ChecknExec");

        // Returning here still runs the finally block, so End pairs with the Begin above.
        if (AdminManager.RevuVersions.Count < 2) return false; // no previous versions found

        // With no arguments at all the relaunch is allowed; with arguments it happens only when
        // one of them is /latest, matched in any case.
        if (args != null && args.Length > 0)
          {
          IsLatest = false;
          // check the args to see if we're making this especific version we're executing
          for (int i = 0; i < args.Length; i++)
            {
            string arg = args[i];
            if (arg.Equals("/latest", StringComparison.OrdinalIgnoreCase))
              {
              // The entry is blanked in place in the caller's array, so BuildArguments drops it
              // when forwarding, and DoMain sees an empty string in its place.
              args[i] = "";
              IsLatest = true;
              break;
              }
            }
          }

        if (!IsLatest)
          {
          return false;
          }

        int executingRevuYear = 0;
        int version_0 = 0;
        int version_1 = 0;
        // Only the last two digits of each year are compared, and only for the first two listed
        // versions; a failed parse leaves 0. With 2017 and 2020 listed, latest is 20: a 2020 build
        // stays here, while a 2017 build starts the copy found by formatting the plugins key with
        // 20.
        Int32.TryParse(UtilitiesFactory.Worker.GetBrand().ProductYear.LastNCharacters(2), out executingRevuYear);
        Int32.TryParse(AdminManager.RevuVersions[0].LastNCharacters(2), out version_0);
        Int32.TryParse(AdminManager.RevuVersions[1].LastNCharacters(2), out version_1);
        Int32 latest = version_0 >= version_1 ? version_0: version_1;
        
        if (executingRevuYear == latest)
          {
          return false;
          }

        bool res = ExecOtherZenvaNor(latest.ToString(), args);

        return res;
        }
      catch(Exception ex)
        {
        AdminManager.log.Err(null, null, ex);
        result = false;
        }
      finally
        {
        AdminManager.log.End();
        }
      return result;
      }

		#endregion // Methods
  }
}
