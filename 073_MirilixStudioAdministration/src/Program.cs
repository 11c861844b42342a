/*
 * Starts the administration tool: it loads local settings and, when Windows authentication is
 * configured, checks the database before opening the preferences dialog. Main runs the
 * connectivity checks synchronously, each one only if the earlier ones passed, and then hands off
 * to run. run picks the dialog mode from the first argument. Run loads the database settings,
 * shows the modal Preferences dialog and turns failures into a message box and exit code -1.
 */
using Mirilix.Studio.Data;
using Mirilix.Studio.Management;
using Mirilix.Studio.Administration.ControlPanel;
using System;
using System.Reflection;
using System.IO;
using System.Data.SqlClient;
using System.Windows.Forms;
using log4net;
using System.Security.Principal;

namespace Mirilix.Studio.Administration
{
  public static class Program
  {
    private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    /// <param name="args"></param>
    [STAThread]
    public static int Main(string[] args)
    {
      Model model = new Model();
      model.LoadLocalSettings();

      // With SQL authentication, or with neither flag set, these checks are skipped and run is
      // called directly.
      if (model.ConnectionStringModel.UseWindowsAuthentication)
      {
        // Check for basic installation. Don't try to install or update
        // If it doesn't pass, then prompt for new install.
        String executingUser = System.Security.Principal.WindowsIdentity.GetCurrent().Name;

        DatabaseConnectivity lConnectivity = new DatabaseConnectivity(model.ConnectionStringModel.GetConnectionString());
        // Blocking on each task keeps Main synchronous. The && chain stops calling checks once one
        // fails: a missing database, for example, skips the access, permission and edition checks.
        bool valid = lConnectivity.CanEstablishConnection().ConfigureAwait(false).GetAwaiter().GetResult();
        valid = valid && lConnectivity.DoesDatabaseExist(Properties.Resources.DB_Studio).GetAwaiter().GetResult();
        valid = valid && lConnectivity.HasAccessToDatabase(Properties.Resources.DB_Studio).GetAwaiter().GetResult();
        valid = valid && lConnectivity.HasCorrectPermissions(Properties.Resources.DB_Studio).GetAwaiter().GetResult();
        valid = valid && lConnectivity.IsEnterprise(Properties.Resources.DB_Studio).GetAwaiter().GetResult();

        if (valid)
        {
          return run(args, model);
        }
        else
        {
          string lLocation = Assembly.GetExecutingAssembly().Location;
          string lFileName = Path.GetFileName(lLocation);
          // The current Windows user and the executable's file name fill positions 0 and 1 of the
          // resource's format string.
          MessageBox.Show(String.Format(Properties.Resources.msg_Error_No_BB_Studio_Install_Prompt, executingUser, lFileName),
            Properties.Resources.t_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
          // This path returns without calling run, so nothing is logged and no dialog opens.
          return -1;
        }
      }

      return run(args, model);
    }

    private static int run(string[] args, Model model)
    {
      Logger.InfoFormat("Administration started with arguments {0}", String.Join(@",", args));

      int lRetVal;
      try
      {
        Application.EnableVisualStyles();
        // Only the first argument is inspected; any other value, or no argument, opens the dialog
        // normally.
        if (args.Length > 0)
        {
          string lArg = args[0];
          switch (lArg)
          {
            case @"/ShowSMTPSettings":
              lRetVal = Run(model, true);
              break;
            default:
              lRetVal = Run(model);
              break;
          }
        }
        else
          lRetVal = Run(model);
      }
      catch (Exception e)
      {
        // Run handles its own exceptions, so this mainly catches failures from EnableVisualStyles
        // or from inside Run's error handling.
        MessageBox.Show(e.ToString(), Properties.Resources.t_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        Logger.Error(Properties.Resources.err_Run_Loop, e);
        lRetVal = -1;
      }
      return lRetVal;
    }

    /// <summary>
    /// Determines whether the current user is running as administrator.
    /// </summary>
    /// <returns></returns>
    private static bool IsRunningAsAdministrator()
    {
      // Get current Windows user
      WindowsIdentity lXWinId = WindowsIdentity.GetCurrent();

      // Get current Windows user principal
      WindowsPrincipal lXPrincipal = new WindowsPrincipal(lXWinId);

      // Return TRUE if user is in role "Administrator"
      return lXPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
    }


    public static int Run(Model model, bool displaySMTPSettings = false)
    {
      Logger.Info(Properties.Resources.log_Run_Loop);
      // The result stays -1 unless the dialog is shown and closed, which sets 0.
      int lRetVal = -1;
      try
      {
        model.LoadDatabaseSettings();

        ControlPanel.Preferences lXPrefs = new ControlPanel.Preferences(model);
        if (displaySMTPSettings)
        {
          // ShowDialog blocks until the form closes, so the jump to the SMTP settings is hooked to
          // Shown and runs once the form is visible.
          lXPrefs.Shown += (p, e) => { lXPrefs.DisplaySMTPSettings(); };
        }

        lXPrefs.ShowDialog();
        // A form shown with ShowDialog is not disposed when it closes, so it is released here.
        lXPrefs.Dispose();
        lRetVal = 0;
      }
      catch (FileNotFoundException)
      {
        MessageBox.Show(Properties.Resources.msg_No_Studio_Folder + @"\Bin\Mirilix.Studio.Management.exe" + Properties.Resources.msg_Could_Not_Be_Found,
          Properties.Resources.t_Error,
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        lRetVal = -1;
      }
      catch (Exception e)
      {
        // An inner CryptographicException gets a message about the encryption key and data file;
        // any other exception gets a message about the configuration file.
        if (e.InnerException != null && e.InnerException is System.Security.Cryptography.CryptographicException)
        {
          MessageBox.Show(Properties.Resources.msg_No + @"\Revu-\Studio\Action_Files\StudioManagement.bdat" + Properties.Resources.msg_Studio_Encrytion_Key,
            Properties.Resources.t_Error,
            MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        else
        {
          MessageBox.Show(Properties.Resources.msg_Error_Loading_From + @"\Bin\Mirilix.Studio.Management.exe.config" + Properties.Resources.msg_Check_File_Exists,
            Properties.Resources.t_Error,
            MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        Logger.Error(Properties.Resources.err_Run_Loop, e);
        lRetVal = -1;
      }
      return lRetVal;
    }
  }
}
