using Mirilix.Admin.Library;
using System;
using System.Windows.Forms;

namespace Mirilix.Admin.User
{
	/// <summary>
	/// Entry point for the silent per-user setup; it shows no window, and any failure outside the
	/// logged block reaches the user only as a message box.
	/// </summary>
	internal static class ProgramAdminUser
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// AdminManager reads its logger and brand from the utilities factory's worker; DoMain is a method of its
			// own so that AdminManager's static initializer runs after the worker is made.
			Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
			DoMain();
		}

		private static void DoMain()
		{
			try
			{
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				AdminManager.BootSection = true;
				// Cleared before StaticInit so the later wait only applies to a ping task started
				// during this run.
				AdminManager.BootPingTask = null;

				AdminManager.StaticInit();

				// Inner errors are logged rather than shown, and log.End still runs before the log
				// is closed.
				try
				{
					AdminManager.log.Begin("AdminUser.Main");

					AdminManager adminMgr = new AdminManager(null);
					adminMgr.Silent = true;
					adminMgr.Load();
					adminMgr.ProcessInstallUser("", "");
					adminMgr.AdminUserClearUserChoice();
					Brewery.Printer.PageSizeConfig.Synchronize();
					// Waits up to 10 seconds for the boot ping task, if it was started
					if (AdminManager.BootPingTask != null)
						AdminManager.BootPingTask.Wait(10000);
				}
				catch(Exception nex)
				{
					AdminManager.log.Err(null, null, nex);
				}
				finally
				{
					AdminManager.log.End(null);
				}

				AdminManager.log.Close();
			}
			catch (Exception ex)
			{
				// Catches failures in startup or in closing the log.
				MessageBox.Show(AdminManager.GeneralException + ex.Message, AdminConst.APP_NAME);
			}
		}
	}
}
