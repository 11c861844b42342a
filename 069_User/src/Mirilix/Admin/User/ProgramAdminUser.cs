/*
 * Runs the per-user admin pass without a window. It first sets up static admin state, then loads
 * settings. If the first argument names a labs switch, it installs or removes the labs plugins and
 * stops. Otherwise it runs per-user install, clears the user's default choices and synchronizes
 * page sizes. Errors after logging begins are logged, and earlier setup errors are shown in a
 * message box.
 */
using System;
using System.Windows.Forms;
using Mirilix.Admin.Library;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Brewery.Printer;

namespace Mirilix.Admin.User
{
    static class ProgramAdminUser
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void DoMain(String [] args)
        {

            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                AdminManager.BootSection = true;
                AdminManager.StaticInit();

                try
                {
                    AdminManager.log.Begin("AdminUser.Main");
                    var admin = new AdminManager((Form)null) { Silent = true };
                    admin.Load();

                    // Only the first argument is examined, case-insensitively, and an absent or
                    // unknown switch falls through to the normal per-user setup.
                    if (args.Length > 0)
                    {
                        var RegKey = args[0];

                        switch (RegKey.ToLower())
                        {
                            case "/instlabs":
                                var prodYear = UtilitiesFactory.Worker.GetBrand().ProductYear;
                                admin.ManagePlugins.CreateLabsPlugins(prodYear);
                                admin.ManagePlugins.PluginAdd(1024, prodYear);
                                // The return still runs the finally block, so End is logged, but
                                // the Close call after the try is not reached on either switch
                                // path.
                                return;

                            case "/uninstlabs":
                                admin.ManagePlugins.UninstallLabsPlugins();
                                return;
                        }
                    }
                    admin.ProcessInstallUser("", "");
                    admin.AdminUserClearUserChoice(); //Clear the user choice for each of defaults
                    PageSizeConfig.Synchronize();
                }
                catch (Exception ex)
                {
                    // Errors from loading, plugin work or setup are logged here rather than shown;
                    // the outer catch sees only failures from the earlier setup calls or from
                    // logging itself.
                    AdminManager.log.Err((string)null, (string)null, ex);
                }
                finally
                {
                    AdminManager.log.End((string)null);
                }

                AdminManager.log.Close();
            }
            catch (Exception ex)
            {
                // The shown text is the general exception prefix followed by the exception's own
                // message.
                var msg = AdminManager.GeneralException + ex.Message;
                MessageBox.Show(msg, AdminConst.APP_NAME);
            }
        }
    }
}
