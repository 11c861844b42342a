/*
 * Registers a ribbon button in Revit and implements the command it runs. On a click, Execute sets
 * up logging and the shared singletons, and signs the user in unless the config marks the plugin
 * as external. It then checks that the open model is a Revit file and has been saved, and shows
 * the publish form modally. The form reports back through events: PublishModel closes it and
 * starts an export with a progress dialog, ReloadProjects refreshes the project list, and Logout
 * or an expired session clears the session, shows the login and reopens the form. pluginConfig and
 * authenticationUtil are set in Execute and reused by the handlers.
 */
namespace CalvoNia
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    using Autodesk.Revit.ApplicationServices;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.Exceptions;
    using Autodesk.Revit.UI;

    using Authentication;

    using CalvoNia.Utils;
    using CalvoNia.Controls;
    using CalvoNia.Sheet;
    using CalvoNia.Project;
    using CalvoNia.Events;
    using CalvoNia.Config;

    public class Main : IExternalApplication
    {
        /// <summary>
        /// Adds the add-in's ribbon panel with the button that runs the publish command.
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {
            RibbonPanel panel = application.CreateRibbonPanel("CalvoNia");
            // The button points Revit at this assembly's file and MainProcessor's full type name,
            // so a click makes Revit create a MainProcessor and call Execute.
            PushButtonData publishButton = new PushButtonData("Publish", "Publish", typeof(MainProcessor).Assembly.Location, typeof(MainProcessor).FullName);
            publishButton.ToolTip = "Publish the model and its sheets";
            panel.AddItem(publishButton);

            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// In Manual mode Revit opens no transaction for this command.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class MainProcessor : IExternalCommand
    {
        private PluginConfig pluginConfig;
        private AuthenticationUtil authenticationUtil;

        private PublishModelForm publishModelForm;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // The logger is set up first, from the document's file name. An unsaved model has
                // an empty PathName, so it gets an empty id before the save check below rejects
                // it.
                this.InitializeLogger(commandData);

                // BBOptionManager resolves to the class in CalvoNia, not the one in
                // CalvoNia.Utils, because types in the enclosing namespace take precedence over
                // using directives.
                BBOptionManager.Instance.Initialize();
                WelvoDorSystem.Instance.Initialize();
                pluginConfig = WelvoDorSystem.Instance.Config;

                // With an external plugin config, authentication is skipped and authenticationUtil
                // is left unassigned.
                if (!pluginConfig.UseAsExternalPlugin)
                {
                    this.authenticationUtil = new AuthenticationUtil(pluginConfig);

                    if (!this.authenticationUtil.IsUserAuthenticated())
                    {
                        Login loginInstance = new Login(pluginConfig);
                        loginInstance.ShowDialog();
                    }

                    // The second check covers a login dialog that closed without success. The
                    // command is then cancelled.
                    if (!this.authenticationUtil.IsUserAuthenticated())
                        return Result.Cancelled;
                }

                Autodesk.Revit.DB.Document document = commandData.Application.ActiveUIDocument.Document;
                // The document and, next, the application are passed to WelvoDorSystem before its
                // IsRevitFile check and the later GetDocument call.
                WelvoDorSystem.Instance.SetDocument(ref document);

                Autodesk.Revit.ApplicationServices.Application application = document.Application;
                WelvoDorSystem.Instance.SetRevitApplication(ref application);

                // Check if the current model is a revit file.
                if (!WelvoDorSystem.Instance.IsRevitFile())
                {
                    Form_Message msg = new Form_Message();
                    msg.SetMessasge("Current model is not a revit file. Please open .rvt file and try again");
                    msg.ShowDialog();

                    return Result.Cancelled;
                }

                // Check if the current model is saved.
                if (document.PathName == String.Empty)
                {
                    Form_Message msg = new Form_Message();
                    msg.SetMessasge("Current model is not saved yet. Please save it first and then try again.");
                    msg.ShowDialog();

                    return Result.Cancelled;
                }
                

                Logger.Instance.write("INFO", "Plugin Version : " + BBOptionManager.Instance.GetPluginVersion());
                Logger.Instance.write("INFO", "Revit File path = " + WelvoDorSystem.Instance.GetRevitFilePathandName());
                Logger.Instance.write("INFO", "Revit Version : " + WelvoDorSystem.Instance.GetRevitVersion());

                // This call blocks until the publish form closes, and everything else happens in
                // the form's event handlers.
                this.openPublishModelForm();

                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
            {
                Logger.Instance.write("ERROR", ex.Message.ToString());
                message = ex.Message;
                return Result.Failed;
            }
            catch (UnauthorizedAccessException uae)
            {
                // After the re-login flow finishes, Execute falls through to the final return and
                // reports Succeeded.
                MessageBox.Show("Your session has expired. Please, login again.");
                this.handleSessionExpired();
            }
            catch (Exception ex)
            {
                Logger.Instance.write("ERROR", "General exception thrown");
                Logger.Instance.write("ERROR", ex.Message.ToString());
               
                return Result.Failed;
            }

            return Result.Succeeded;
        }

        private void InitializeLogger(ExternalCommandData commandData)
        {
            // Both ids are the file name without extension, e.g. Tower.rvt gives Tower.
            string newProcessID = Path.GetFileNameWithoutExtension(commandData.Application.ActiveUIDocument.Document.PathName);
            string newProcessID2 = Path.GetFileNameWithoutExtension(commandData.Application.ActiveUIDocument.Document.PathName);

            Logger.Instance.setLoggerId(newProcessID, newProcessID2);
            Logger.Instance.write("INFO", "Entering application_DocumentOpened");
        }

        private void openPublishModelForm()
        {
            try
            {
                // The lists start empty, so an external plugin that loads no projects still hands
                // the form a non-null list.
                List<Project.Project> projects = new List<Project.Project>();
                List<Sheet.Sheet> sheets = new List<Sheet.Sheet>();

                if (!this.pluginConfig.UseAsExternalPlugin)
                {
                    AuthenticationInfo authInfo = this.authenticationUtil.GetAuthInfo();
                    projects = ProjectsLoader.LoadProjects(this.pluginConfig.ProjectsListURL, authInfo.AccessToken);
                }

                // Sheets come from the active document whether or not the user signed in.
                sheets = SheetsLoader.GetSheetsForModel(WelvoDorSystem.Instance.GetDocument());

                this.publishModelForm = new PublishModelForm(this.pluginConfig, projects, sheets);
                this.publishModelForm.PublishModel += new EventHandler<PublishModelEventArgs>(PublishModelForm_PublishModel);
                this.publishModelForm.ReloadProjects += this.publishModelForm_ReloadProjects;
                this.publishModelForm.Logout += this.PublishModelForm_Logout;
                // The first open WinForms form, if there is one, becomes the dialog's owner.
                // Otherwise null is passed.
                System.Windows.Forms.Form currentWindow = null;
                if (System.Windows.Forms.Application.OpenForms.Count > 0)
                    currentWindow = System.Windows.Forms.Application.OpenForms[0];
                this.publishModelForm.ShowDialog(currentWindow);
            }
            catch (UnauthorizedAccessException uae)
            {
                MessageBox.Show("Your session has expired. Please, login again.");
                this.handleSessionExpired();
            }
            catch (Exception ex)
            {
                // Any other failure shows a message and writes the message and stack trace to the
                // log and the console. The form is not reopened.
                MessageBox.Show("An unexpected error has occured during execution.\nCheck the log file for more details (under user temp directory).");
                Logger.Instance.write("ERROR", ex.Message);
                Logger.Instance.write("ERROR", ex.StackTrace);

                //just to display line numbers in the console output as well
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void PublishModelForm_PublishModel(object sender, PublishModelEventArgs e)
        {
            // The form is closed and disposed before the export starts, so only the export dialog
            // stays on screen.
            this.publishModelForm.Close();
            this.publishModelForm.Dispose();

            this.Publish(e.SelectedProjectId, e.SelectedProjectName, e.ModelId, e.ModelName, e.Disciplines, e.DbAccessMode, e.Sheets, e.UploadType, e.LocalDirectory);   
        }

        private void publishModelForm_ReloadProjects(object sender, ReloadProjectsEventArgs e)
        {
            try
            {
                AuthenticationInfo authInfo = this.authenticationUtil.GetAuthInfo();
                List<Project.Project> projects = ProjectsLoader.LoadProjects(pluginConfig.ProjectsListURL, authInfo.AccessToken);
                this.publishModelForm.ReloadProjectsDropDown(projects);
            }
            catch (UnauthorizedAccessException uae)
            {
                // On expiry the current form is closed first, because handleSessionExpired opens a
                // fresh one after login.
                this.publishModelForm.Close();
                this.publishModelForm.Dispose();
                MessageBox.Show("Your session has expired. Please, login again.");
                this.handleSessionExpired();
            }
            catch (Exception ex)
            {
                // Other errors propagate to whatever raised ReloadProjects.
                throw;
            }
        }

        private void Publish(string projectId, string projectName, string modelId, string modelName, List<string> disciplines, int dbAccessMode, List<Sheet.Sheet> sheets, UploadType uploadType, string localDirectory)
        {
            ExportController publishManager = new ExportController(
                            projectId,
                            projectName,
                            modelId,
                            modelName,
                            disciplines,
                            dbAccessMode,
                            sheets,
                            uploadType,
                            localDirectory,
                            this.authenticationUtil
                            );

            // The dialog gets true only when at least one sheet was selected.
            ExportDialog exportDialog = new ExportDialog(sheets.Count > 0);
            // The controller and the dialog are linked both ways before ProcessBIMData starts.
            exportDialog.SetController(publishManager);
            publishManager.SetView(exportDialog);

            // The Revit process's main window becomes the owner when it has one. A zero handle
            // leaves the dialog unowned.
            IntPtr handle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            if (handle != IntPtr.Zero)
                WindowHandleUtil.SetOwner(handle, exportDialog);

            // Show is modeless, so ProcessBIMData runs right after it on the same thread while the
            // dialog is open.
            exportDialog.Show();

            publishManager.ProcessBIMData();
        }

        private void PublishModelForm_Logout(object sender, EventArgs e)
        {
            this.handleSessionExpired();
        }

        private void handleSessionExpired()
        {
            // The stored session is cleared before the login dialog, so the check below reflects
            // only this new login. If that login fails, nothing reopens and control returns to the
            // caller.
            this.authenticationUtil.ClearSession();

            Login loginInstance = new Login(pluginConfig);
            loginInstance.ShowDialog();

            // A successful login reopens the publish form, which can lead back here through Logout
            // or another expiry.
            if (this.authenticationUtil.IsUserAuthenticated())
                this.openPublishModelForm();
        }

    } // MainProcessor
}
