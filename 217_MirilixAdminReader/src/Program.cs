using System;
using System.Globalization;
using System.Windows.Forms;
using Mirilix.Admin;
using Mirilix.Admin.Reader;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Utilities;
using Mirilix.Utilities.Admin;

namespace Mirilix.Admin.Reader
{
    static class Program
    {
        // The main entry point for the application.
        [STAThread]
        static void Main(string[] args)
        {
            // AdminSubManager reads its logger and brand from the utilities factory's worker; DoMain is a method of
            // its own so that AdminSubManager's static initializer runs after the worker is made.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            DoMain(args);
        }

        private static void DoMain(string[] args)
        {
            try
            {
#if !NO_DPIAWARE
                if (Utilities.GUI.Support.FormsUtil.IsVistaOrNewer)
                {
                    Mirilix.Core.Utilities.Interop.User32.SetProcessDPIAware();
                }
#endif
                if (LocalizationUtil.TryProcessLanguage(out CultureInfo culture))
                {
                    CultureInfo.DefaultThreadCurrentUICulture = culture;
                }
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                AdminSubManager.StaticInit(false, UtilitiesFactory.Worker.GetLogger());

                try
                {
                    AdminSubManager.log.Begin("FormPbMngr.Main");
                    if (args != null && args.Length > 0)
                    {
                        AdminSubManager.log.Log("CommandLine");
                        for (int i = 0; i < args.Length; i++)
                        {
                            string arg = args[i];
                            AdminSubManager.log.Log("Args[" + i + "]= " + arg);
                        }
                    }
                    if (args.Length > 0)
                    {
                        string argument = args[0];
                        switch (argument.ToLower())
                        {
                            case "/help":
                            case "/?":
                                FormAdminReader.ShowCmdLineHelp();
                                break;
                            case "/install":
                                FormAdminReader.ProcessInstallSetupArgs(args);
                                break;
                            case "/uninstall":
                                AdminSubManager pmng = new AdminSubManager(null);
                                pmng.Silent = true;
                                pmng.Load();
                                pmng.CommonDesktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
                                pmng.ProcessUninstall();
                                break;
                            case "/about":
                                using (FormAdminReader form = new FormAdminReader())
                                {
                                    form.aboutAdministratorToolStripMenuItem_Click(form, null);
                                }
                                break;
                            case "/dvon":
                                {
                                    AdminSubManager pm = new AdminSubManager(null);
                                    pm.Silent = true;
                                    pm.Load();
                                    pm.IsRevuChecked = true;
                                    pm.Save();
                                    AdminSubManager.log.Close();
                                    return;
                                }
                            case "/dvon32":
                                {
                                    AdminSubManager pm32 = new AdminSubManager(null);
                                    pm32.Silent = true;
                                    pm32.Load();
                                    pm32.IsRevuChecked = true;
                                    pm32.IsRevu64Bit = false;
                                    pm32.Save();
                                    AdminSubManager.log.Close();
                                    return;
                                }
                            case "/dvoff":
                                {
                                    AdminSubManager pmOff = new AdminSubManager(null);
                                    pmOff.Silent = true;
                                    pmOff.Load();
                                    pmOff.IsRevuChecked = false;
                                    pmOff.Save();
                                    AdminSubManager.log.Close();
                                    return;
                                }
                            case "/setup":
                                FormAdminReader.ProcessInstallSetupArgs(args);
                                break;
                            case "/startup":
                            default:
                                using (FormAdminReader form = new FormAdminReader())
                                    Application.Run(form);
                                break;
                        }
                    }
                    else
                    {
                        if (!AdminSubManager.CheckAdminProcesses())
                        {
                            using (FormAdminReader form = new FormAdminReader())
                                Application.Run(form);
                        }
                    }
                }
                catch (Exception ex)
                {
                    AdminSubManager.log.Err(null, null, ex);
                }
                finally
                {
                    AdminSubManager.log.End(null);
                }
                AdminSubManager.log.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(AdminSubManager.GENERAL_EXCEPTION + ex.Message, AdminSubManager.APP_NAME);
            }
        }
    }
}
