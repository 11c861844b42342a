/*
 * Runs the dialog that finalizes a collaborative session. It lists the session's attendees with
 * check boxes and offers three save modes: overwrite the original files, save copies to a chosen
 * folder, or discard them. Init must run after construction: it stores the session and starts an
 * attendee refresh, and the refresh callback fills the list and enables OK. buttonOK_Click
 * validates the input, asks the user to confirm and then runs FinalizeSaveInFolder, FinalizeNoSave
 * or FinalizeOverwrite. Each of these disables the controls, finalizes on the server, writes or
 * closes the documents, always leaves the session, and deletes it on the server only when every
 * step succeeded. The fields savePath and closeFilesPreference carry the user's folder and
 * close-files choice between the handlers and UpdateControls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Framework.DocComponents;
using Mirilix.Framework.Dialogs;
using DradeZa;
using DradeZa.Util;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Sessions.Finalization;
using Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Tabs.Studio.Views.Controls;
using DocComponentDocType = Mirilix.Framework.DocComponents.AStudioProjectDocComponent.DocType;
using IStudioProjectFile = Mirilix.Studio.Client.IStudioProjectFile;
using IStudioProjectFileSystem = Mirilix.Studio.Client.IStudioProjectFileSystem;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    using Redline = Mirilix.Framework.Redline;
    using ReportTypeEnum = Mirilix.Studio.Client.ReportTypeEnum;
    using PageSizeEnum = Mirilix.Studio.Client.PageSizeEnum;
    using SessionReportOptions = Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration.SessionReportOptions;
    public class DialogFinalizeSession : Dialog
    {
        /// <summary>
        /// List row that keeps the attendee it shows, so GetSelectedUserIDs can read the UserID of
        /// each checked row without looking it up again.
        /// </summary>
        private class SessionAttendeeItem : ListViewItem
        {
            public ISessionAttendee SessionAttendee
            {
                get;
                private set;
            }

            public SessionAttendeeItem(ISessionAttendee pSessionAttendee)
            {
                SessionAttendee = pSessionAttendee;
                Text = SessionAttendee.Name;
                SubItems.Add(SessionAttendee.Email);
                // Every attendee starts checked, so by default the markups of all attendees are
                // kept unless the user unticks someone.
                Checked = true;
            }
        }

        /// <summary>
        /// Set by Init. Almost every handler and finalize routine dereferences it, so Init must be
        /// called before the dialog is shown.
        /// </summary>
        private ISession session = null;
        /// <summary>
        /// Base folder picked in the folder browser, empty until one is chosen. buttonOK_Click may
        /// append the session subfolder to this field before saving, so from then on it holds the
        /// final target folder.
        /// </summary>
        private string savePath = string.Empty;
        /// <summary>
        /// Remembers the close-files check box while a save mode is active. The no-save mode forces
        /// the box checked, and UpdateControls restores this value when the user switches back to a
        /// save mode.
        /// </summary>
        private bool closeFilesPreference = false;
        private IContainer components = null;
        private Label labelSession = null;
        private GroupBox groupBoxIncludeMarkups = null;
        private GroupBox groupBoxSaveOptions = null;
        private RadioButton radioButtonSaveInFolder = null;
        private RadioButton radioButtonOverwrite = null;
        private Button buttonSavePath = null;
        private TextBox textBoxSavePath = null;
        private Button buttonReport = null;
        private Mirilix.Core.Utilities.UI.ListViewNF listViewIncludeMarkups = null;
        private ColumnHeader columnHeaderName = null;
        private ColumnHeader columnHeaderEmail = null;
        private RadioButton radioButtonNoSave = null;
        private CheckBox checkBoxSessionSubfolder = null;
        private CheckBox checkBoxCloseFiles = null;

        public DialogFinalizeSession()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Column widths are laid out after the base form has loaded, when the list view has
            // its final size.
            FormsUtil.LayoutListViewColumns(listViewIncludeMarkups);
        }

        /// <summary>
        /// Initiializes the view with the specified session.
        /// </summary>
        /// <param name="pSession"></param>
        /// <returns></returns>
        public bool Init(ISession pSession)
        {
            // Stored first because the refresh callback and UpdateControls both read it.
            session = pSession;

            // get the session attendee list
            session.SessionAttendees.RefreshSessionAttendeeList(false, OnAttendeeListRefreshed);

            // Checking this radio button raises its CheckedChanged handler, which calls
            // UpdateControls. OK stays disabled until OnAttendeeListRefreshed runs, so the user
            // cannot finalize before the attendees are listed.
            radioButtonOverwrite.Checked = true;
            buttonOK.Enabled = false;
            // Shows name and ID joined by " - ". For example, a session named "Review" with ID 42
            // shows as "Review - 42", the same text used for the optional subfolder.
            labelSession.Text = session.SessionName + " - " + session.SessionID;

            // Called once more here so the layout is correct even if the radio button was already
            // checked and no change event fired.
            UpdateControls();

            // The result is true on every path.
            return true;
        }

        /// <summary>
        /// Callback from the attendee refresh, which may arrive on another thread.
        /// </summary>
        private void OnAttendeeListRefreshed()
        {
            // control might not be available because the main form was closed while receiving the callback
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                // Posts this same method to the UI thread and returns, so the code below only runs
                // where the controls may be touched.
                Revu.Application.GetInvoker().BeginInvoke(new Action(OnAttendeeListRefreshed));
                return;
            }

            // the callback is already on the main thread
            buttonOK.Enabled = true;

            // refresh the origianl attendee list
            foreach (ISessionAttendee attendee in session.SessionAttendees)
            {
                // Each attendee becomes a checked row. GetSelectedUserIDs later reads the UserID
                // stored on it.
                listViewIncludeMarkups.Items.Add(new SessionAttendeeItem(attendee));
            }

            // Brings the save-option controls back in line after the list has been filled.
            UpdateControls();
        }

        //以下事件控制是否可以存档文件夹
        private void UpdateControls()
        {
            // Exactly one branch runs, chosen by the checked radio button. If none is checked, the
            // controls are left as they are.
            if (radioButtonOverwrite.Checked)
            {
                // Overwrite writes back to the original locations, so no folder is shown and the
                // folder controls are off.
                textBoxSavePath.Text = string.Empty;
                buttonSavePath.Enabled = false;
                checkBoxSessionSubfolder.Enabled = false;
                checkBoxCloseFiles.Enabled = true;
                checkBoxCloseFiles.Checked = closeFilesPreference;
            }

            else if (radioButtonSaveInFolder.Checked)
            {
                // The text box shows the effective target folder.
                if (checkBoxSessionSubfolder.Checked)
                {
                    // For example, savePath "D:\Out" with session "Review" and ID 42 gives
                    // "D:\Out\Review - 42". buttonOK_Click builds the same path later.
                    textBoxSavePath.Text = Path.Combine(savePath, session.SessionName + " - " + session.SessionID);
                }
                else
                {
                    textBoxSavePath.Text = savePath;
                }

                buttonSavePath.Enabled = true;
                checkBoxSessionSubfolder.Enabled = true;
                checkBoxCloseFiles.Enabled = true;
                checkBoxCloseFiles.Checked = closeFilesPreference;
            }

            else if (radioButtonNoSave.Checked)
            {
                // Discard mode has no target folder, and the close-files box is forced checked and
                // locked. The user's earlier choice was already saved by
                // radioButtonNoSave_CheckedChanged.
                textBoxSavePath.Text = string.Empty;
                buttonSavePath.Enabled = false;
                checkBoxSessionSubfolder.Enabled = false;
                checkBoxCloseFiles.Enabled = false;
                checkBoxCloseFiles.Checked = true;
            }
        }

        private void radioButtonOverwrite_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires both for the button being cleared and for the one being set.
            // The guard makes UpdateControls run once, for the newly checked button.
            if (radioButtonOverwrite.Checked)
                UpdateControls();
        }

        private void radioButtonSaveInFolder_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonSaveInFolder.Checked)
            {
                // Choosing this mode with no folder yet opens the browser at once. On cancel,
                // buttonSavePath_Click falls back to the Personal folder, so savePath is never
                // left empty here.
                if (string.IsNullOrEmpty(savePath))
                {
                    // Select folder if folder not already choosen
                    buttonSavePath_Click(sender, e);
                }

                UpdateControls();
            }
        }

        private void radioButtonNoSave_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonNoSave.Checked)
            {
                // Captures the check box before UpdateControls forces it to true, so switching
                // back to a save mode can restore it.
                closeFilesPreference = checkBoxCloseFiles.Checked;
                UpdateControls();
            }
        }

        private void buttonSavePath_Click(object sender, EventArgs e)
        {
            // The browser starts at the previously chosen folder, or at the user's Personal
            // (Documents) folder if none was chosen.
            BBFolderBrowserDialog brw_dlg = new BBFolderBrowserDialog();
            brw_dlg.Description = Resources.StrSelectFolderSaveSession;

            if (!string.IsNullOrEmpty(savePath))
            {
                brw_dlg.SelectedPath = savePath;
            }
            else
            {
                brw_dlg.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            if (brw_dlg.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK)
            {
                // The chosen folder replaces savePath. Any session subfolder is added later, not
                // here.
                savePath = brw_dlg.SelectedPath;
            }
            else
            {
                // Cancelling does not keep the earlier choice. savePath is reset to the Personal
                // folder.
                savePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            // Refreshes the path text box, including the subfolder suffix when that box is
            // checked.
            UpdateControls();
        }

        /// <summary>
        /// Event handler called when the user requests a session report.
        /// </summary>
        /// <param name="sender">Object the sent the event.</param>
        /// <param name="e">Event args</param>
        private void buttonReport_Click(object sender, EventArgs e)
        {
            // The report is built by the session object; the dialog only triggers it.
            session.BuildReport();
        }

        /// <summary>
        /// Gets the selected user ids.
        /// </summary>
        /// <value>
        /// The selected user ids.
        /// </value>
        public ISet<string> SelectedUserIDs
        {
            // A new set is built from the check boxes on every read, so it reflects the state at
            // the moment of the call.
            get { return GetSelectedUserIDs(); }
        }

        /// <summary>
        /// Returns the data necessary to finalize the session.
        /// </summary>
        /// <returns>Finalization data for <see cref="ISession"/>.</returns>
        public FinalizeSessionConfig GetConfig()
        {
            // Maps the checked radio button to a SaveOption. If no button is checked, the result
            // stays DoNotSave.
            ISet<string> selectedUserIDS = GetSelectedUserIDs();
            SaveOption saveOption = SaveOption.DoNotSave;

            if (radioButtonSaveInFolder.Checked)
            {
                saveOption = SaveOption.SaveToSpecifiedFolder;
            }
            else if (radioButtonOverwrite.Checked)
            {
                saveOption = SaveOption.SaveAndOverwrite;
            }
            else if (radioButtonNoSave.Checked)
            {
                saveOption = SaveOption.DoNotSave;
            }

            // Comes from the text box, so in save-in-folder mode it already includes the session
            // subfolder when that is checked. In the other modes it is empty.
            string path = textBoxSavePath.Text;
            bool closeFiles = checkBoxCloseFiles.Checked;

            return new FinalizeSessionConfig(selectedUserIDS, saveOption, path, closeFiles);
        }

        /// <summary>
        /// Gets the options for the report.
        /// </summary>
        /// <returns>Report Options</returns>
        public SessionReportOptions GetReportOptions()
        {
            // Every value here is fixed. Nothing is read from the dialog's controls or its
            // session.
            var options = new SessionReportOptions();

            options.ColumnDate = true;
            options.ColumnDocument = true;
            options.ColumnPage = true;
            options.ColumnTime = true;

            options.IncludeFilteredReportItems = true;
            options.Landscape = false;

            options.Notes = "This is the notes string.";
            options.NotesTitle = "This is the notes title.";

            options.PageSize = PageSizeEnum.Letter;
            options.ReportType = ReportTypeEnum.CombineFiles;

            options.ShowAttendees = true;
            options.ShowDocuments = true;

            options.Title = "This is the report title.";
            options.FullPath = @"C:\example.pdf"; // For combine all option

            return options;
        }

        private HashSet<string> GetSelectedUserIDs()
        {
            // A set, so an attendee who appears twice contributes one ID. IDs are stored as
            // strings.
            HashSet<string> returnSet = new HashSet<string>();

            // The loop casts every row to SessionAttendeeItem; the only rows added in this class
            // are of that type.
            foreach (SessionAttendeeItem lvitem in listViewIncludeMarkups.Items)
            {
                if (lvitem.Checked)
                {
                    returnSet.Add(lvitem.SessionAttendee.UserID.ToString());
                }
            }
            return returnSet;
        }

        /// <summary>
        /// Collects the project files behind the session's "Studio Projects" documents and runs an
        /// undo-checkout on them with a progress window.
        /// </summary>
        private void UndoCheckOutProjectFiles()
        {
            var sessionDocuments = session.SessionDocuments.Where(sd => sd.SourcePath == "Studio Projects").ToList();
            List<IStudioProjectFile> projectFileList = new List<IStudioProjectFile>();
            foreach (ISessionDocument sessiondocument in sessionDocuments)
            {
                try
                {
                    // Asks the server which project item the session document came from. Only the
                    // first entry of the response is used.
                    MirilixCollaborationResponse response = StudioManager.Client.StudioWebService.GetSessionDocumentInfo(session.SessionID, sessiondocument.DocumentID);
                    if (response != null && response.SessionDocuments.Count > 0)
                    {
                        int projectItemID = response.SessionDocuments[0].ProjectItemID;
                        string publicProjectID = response.SessionDocuments[0].PublicProjectID;
                        // A file is loaded only when the client is active in that document's
                        // project. Documents from other projects are skipped.
                        if (StudioManager.Client.ActivelyInProject(publicProjectID))
                        {
                            IStudioProjectFile projectFile = StudioManager.Client.ActiveProject.LoadProjectFileByID(projectItemID);
                            projectFileList.Add(projectFile);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one document is logged and the loop goes on with the next one.
                    PDFUtil.Report.Err(ex.ToString());
                }
            }
            // Runs only when there is at least one project document and the client is in a
            // project. The file list passed to the model may still be empty.
            if (sessionDocuments.Any() && StudioManager.Client.InProject)
            {
                UndoCheckOutOnProjectFilesModel model = new UndoCheckOutOnProjectFilesModel(StudioManager.Client.ActiveProject, projectFileList, false);
                // 显示进度窗口
                using (DualProgressTaskView taskView = new DualProgressTaskView(model))
                {
                    // The progress window is modal, so the finalization waits for the
                    // undo-checkout to finish.
                    taskView.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
                }
            }
        }

        /// <summary>
        /// Saves copies of all session documents into savePath, which buttonOK_Click has already
        /// validated, created and extended with any subfolder.
        /// </summary>
        private void FinalizeSaveInFolder()
        {
            bool success = true;
            HashSet<string> selectedUserIDS = GetSelectedUserIDs();
            string projectID = GetSessionProjectID();

            // When the session belongs to a project with project documents, the client must be in
            // that project. Otherwise an error is shown and DialogResult None keeps the dialog
            // open.
            if (!string.IsNullOrEmpty(projectID) && !EnsureInProject(projectID))
            {
                Redline.Core.DoErrorMessage(Resources.StrPleaseLeaveYourCurrentProjectAndTryAgain);
                DialogResult = DialogResult.None;
                return;
            }

            try
            {
                //All Buttons Grayed out to prevent issues
                DisableControls();

                // Finalizes on the server first, then releases the checked-out project files, then
                // writes each document.
                StudioManager.Client.FinalizeSession();
                UndoCheckOutProjectFiles();

                List<ISessionDocument> sessionDocuments = session.SessionDocuments.ToList();
                foreach (ISessionDocument sd in sessionDocuments)
                {
                    var documentPath = Path.Combine(savePath, sd.FileName);
                    // Any document open from the target path is closed without saving, so SaveAs
                    // can replace that file.
                    var openPDFList = Redline.Core.Documents.Where(doc => doc.LocalFileName == documentPath).ToList();
                    foreach (Document openPDF in openPDFList)
                    {
                        Redline.Core.Documents.Close(openPDF, false);
                    }

                    // Passes the close-files choice and the checked attendees, whose markups are
                    // kept in the saved copy.
                    bool wasSaved = sd.SaveAs(Path.Combine(savePath, sd.FileName), checkBoxCloseFiles.Checked, selectedUserIDS);
                    if (!wasSaved)
                    {
                        // A failed save throws. This stops the loop, so later documents are not
                        // written, and the catch marks the run as failed.
                        throw new InvalidOperationException(string.Format(Resources.StrFormatCannotSave, sd.FileName));
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err("Session Finalization Save In Folder Option Failed Here <===========");
                PDFUtil.Report.Err(ex.ToString());
                success = false;
            }
            finally
            {
                // The ID is read before LeaveSession and used afterwards for the server delete.
                string sessionID = session.SessionID;
                StudioManager.Client.LeaveSession(true);
                // The server session is deleted only after a full success, so a failed
                // finalization can be retried.
                if (success)
                {
                    StudioManager.Client.StudioWebService.DeleteSession(sessionID);
                }

                // only enable gui elements if the finalization has failed
                if (DialogResult != DialogResult.OK)
                {
                    EnableControls();
                }
            }
        }

        /// <summary>
        /// Discards all session documents: finalizes on the server and closes each document without
        /// writing it anywhere.
        /// </summary>
        private void FinalizeNoSave()
        {
            bool success = true;
            try
            {
                //All Buttons Grayed out to prevent issues
                DisableControls();

                StudioManager.Client.FinalizeSession();

                List<ISessionDocument> sessionDocuments = session.SessionDocuments.ToList();
                foreach (ISessionDocument sd in sessionDocuments)
                {
                    // An exception on any document skips the rest and prevents the server delete
                    // in the finally block.
                    sd.Close();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err("Session Finalization No Save Option Failed Here <===========");
                PDFUtil.Report.Err(ex.ToString());
                success = false;
            }
            finally
            {
                // Same ending as the other modes: always leave the session, and delete it only on
                // success.
                string sessionID = session.SessionID;
                StudioManager.Client.LeaveSession(true);
                if (success)
                {
                    StudioManager.Client.StudioWebService.DeleteSession(sessionID);
                }

                // only enable gui elements if the finalization has failed
                if (DialogResult != DialogResult.OK)
                {
                    EnableControls();
                }
            }
        }

        /// <summary>
        /// Writes each document back to where it came from. Project documents go to their working
        /// copy and are reopened afterwards; local documents are saved in place.
        /// </summary>
        private void FinalizeOverwrite()
        {
            HashSet<string> selectedUserIDS = GetSelectedUserIDs();
            string projectID = GetSessionProjectID();

            // The error is shown only if EnsureInProject fails and the active project is also not
            // the session's project.
            if (!string.IsNullOrEmpty(projectID) && !EnsureInProject(projectID) && StudioManager.Client.ActiveProject.PublicID != projectID)
            {
                Redline.Core.DoErrorMessage(Resources.StrPleaseLeaveYourCurrentProjectAndTryAgain);
                DialogResult = DialogResult.None;
                return;
            }

            // Collects the project files whose working copy was written, so they can be reopened
            // in the finally block.
            List<IStudioProjectFile> projectList = new List<IStudioProjectFile>();

            bool success = true;
            DradeZa.Documents.DocumentOpenResultEnu openResult = default(DradeZa.Documents.DocumentOpenResultEnu);
            try
            {
                //All Buttons Grayed out to prevent issues
                DisableControls();

                StudioManager.Client.FinalizeSession();

                List<ISessionDocument> sessionDocuments = session.SessionDocuments.ToList();
                foreach (ISessionDocument sd in sessionDocuments)
                {
                    // Documents from a project go through the project's working copy; every other
                    // document is saved locally.
                    if (sd.SourcePath == "Studio Projects")
                    {
                        MirilixCollaborationResponse response = StudioManager.Client.StudioWebService.GetSessionDocumentInfo(session.SessionID, sd.DocumentID);
                        if (response != null && response.SessionDocuments.Count > 0)
                        {
                            int projectItemID = response.SessionDocuments[0].ProjectItemID;
                            string publicProjectID = response.SessionDocuments[0].PublicProjectID;

                            // A project document without a public project ID is treated like a
                            // local file.
                            if (string.IsNullOrEmpty(publicProjectID))
                            {
                                sd.SaveLocal(checkBoxCloseFiles.Checked, selectedUserIDS);
                            }
                            else
                            {
                                if (!StudioManager.Client.InProject)
                                {
                                    // Joins the document's project only when the client is in no
                                    // project. If it is in a different project, the check below
                                    // fails and this document is not saved.
                                    StudioManager.Client.JoinProject(publicProjectID, false);
                                }
                                if (StudioManager.Client.InProject && StudioManager.Client.ActiveProject.PublicID == publicProjectID)
                                {
                                    var projectFile = StudioManager.Client.ActiveProject.LoadProjectFileByID(projectItemID);
                                    // Looks for an open copy of the file in this order: working
                                    // file, undo-checked-out, other undo-checked-out,
                                    // auto-checked-out. The first match is used.
                                    DMSStudioProjectDocument dmsDoc = StudioManager.Client.ActiveProject.GetOpenDocumentFor(projectFile, DocComponentDocType.WorkingFile);

                                    if (dmsDoc == null)
                                        dmsDoc = StudioManager.Client.ActiveProject.GetOpenDocumentFor(projectFile, DocComponentDocType.UndoCheckedOutFile);

                                    if (dmsDoc == null)
                                        dmsDoc = StudioManager.Client.ActiveProject.GetOpenDocumentFor(projectFile, DocComponentDocType.OtherUndoCheckedOutFile);

                                    if (dmsDoc == null)
                                        dmsDoc = StudioManager.Client.ActiveProject.GetOpenDocumentFor(projectFile, DocComponentDocType.AutoCheckedOutFile);

                                    if (dmsDoc != null && dmsDoc.Document != null)
                                    {
                                        //close the document before attempting to save it as to prevent file locking issues
                                        Redline.Core.Documents.Close(dmsDoc.Document, false);
                                    }

                                    //save the file in the working directory (overwriting the file)
                                    IStudioProjectFileSystem fileSystem = StudioManager.Client.ActiveProject.GetFileSystem();
                                    string workingCopyPath = fileSystem.GetWorkingCopyPathFor(projectFile);
                                    // Overwrites the working copy and always closes the saved
                                    // result, whatever the close-files box says. That box is
                                    // applied later, when the file is reopened.
                                    bool saveSuccess = sd.SaveAs(workingCopyPath, true, selectedUserIDS);

                                    //if we saved fine append this project to the list
                                    if (saveSuccess)
                                    {
                                        projectList.Add(projectFile);
                                        // Pumps pending UI messages between documents so the
                                        // application keeps drawing during a long run.
                                        Application.DoEvents();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        sd.SaveLocal(checkBoxCloseFiles.Checked, selectedUserIDS);
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err("Session Finalization Overwrite Option Failed Here <===========");
                PDFUtil.Report.Err(ex.ToString());
                success = false;
            }
            finally
            {
                // Runs on success and on failure. The session is left in both cases.
                string sessionID = session.SessionID;
                StudioManager.Client.LeaveSession(true);

                //if the save operations failed the session has not been deleted and the user will have the chance to retry the finalization.
                //if the save operations succeeded the session is deleted and we can check to see if the user was in the same project..
                //if the user was in the same project update all the updated projects from the server and force them to load even if they are dirty.
                if (success)
                {
                    StudioManager.Client.StudioWebService.DeleteSession(sessionID);

                    //if the project items are not empty and we are in the same project that was just finalized
                    if (!string.IsNullOrEmpty(projectID) && StudioManager.Client.InProject && StudioManager.Client.ActiveProject.PublicID == projectID)
                    {
                        foreach (IStudioProjectFile proj in projectList)
                        {
                            try
                            {
                                // A failure to refresh file info is ignored, so the file is still
                                // reopened.
                                StudioManager.Client.ActiveProject.UpdateProjectFileInfo(proj);
                            }
                            catch
                            {
                                //do nothing
                            }

                            // Builds a new document wrapper for the file, of the undo-checked-out
                            // type.
                            DMSStudioProjectDocument dmsDoc = DMSStudioProjectDocument.FromProjectFile(proj.FileNode(), DMSStudioProjectDocument.DocType.UndoCheckedOutFile, Revu.Application.InputManager, Revu.Application.DMSManager);
                            IStudioProjectFileSystem fileSystem = StudioManager.Client.ActiveProject.GetFileSystem();
                            string workingCopyPath = fileSystem.GetWorkingCopyPathFor(proj);
                            // Opens the written working copy. openResult reports whether the open
                            // succeeded.
                            var newDoc = Redline.Core.Documents.Open(workingCopyPath, false, ref openResult, true, dmsDoc);
                            if ((openResult == DradeZa.Documents.DocumentOpenResultEnu.Success) && (newDoc != null))
                            {
                                // If the open attached a different wrapper, that one is marked
                                // closed before it is replaced by dmsDoc.
                                if ((newDoc.DMSDocument != null) && (dmsDoc != newDoc.DMSDocument))
                                {
                                    newDoc.DMSDocument.Closed();
                                }

                                newDoc.SetDMSDocument(dmsDoc);
                                // The file's project-side finalization runs only after it has
                                // reopened successfully.
                                StudioManager.Client.ActiveProject.FinalizeProjectSessionFile(proj);

                                if (checkBoxCloseFiles.Checked)
                                {
                                    // The close-files box takes effect here, on the reopened
                                    // working copy.
                                    Redline.Core.Documents.Close(newDoc, false);
                                }
                            }
                            // Pumps UI messages between files, as in the save loop.
                            Application.DoEvents();
                        }
                    }
                }

                // only enable gui elements if the finalization has failed
                if (DialogResult != DialogResult.OK)
                {
                    EnableControls();
                }
            }
        }

        /// <summary>
        /// Locks every control while finalization runs, so the user cannot start a second run or
        /// cancel halfway.
        /// </summary>
        private void DisableControls()
        {
            buttonOK.Enabled = false;
            buttonCancel.Enabled = false;
            buttonReport.Enabled = false;
            groupBoxIncludeMarkups.Enabled = false;
            groupBoxSaveOptions.Enabled = false;
        }

        /// <summary>
        /// Called only when finalization did not set DialogResult to OK, so the user can retry or
        /// cancel.
        /// </summary>
        private void EnableControls()
        {
            buttonOK.Enabled = true;
            buttonCancel.Enabled = true;
            buttonReport.Enabled = true;
            groupBoxIncludeMarkups.Enabled = true;
            groupBoxSaveOptions.Enabled = true;
        }

        private bool HasStudioProjectDocuments()
        {
            var documents = session.SessionDocuments.ToList();
            // True if any document came from "Studio Projects". EnsureInProject relies on this.
            return documents.Any(s => s.SourcePath == "Studio Projects");
        }

        /// <summary>
        /// Determines if the session is from a project. If so return the projectid.
        /// </summary>
        /// <returns></returns>
        private string GetSessionProjectID()
        {
            return session.GetProjectID();
        }

        private bool AreOtherAttendeesOnline()
        {
            int localUserID = StudioManager.Client.UserID;
            var otherAttendees = session.SessionAttendees.Where(p => p.UserID != localUserID).ToList();
            // The local user is excluded, so a session where only you are online counts as having
            // no other attendees connected.
            return otherAttendees.Any(a => a.OnLine);
        }

        /// <summary>
        /// True when the session has no project documents. Otherwise it joins projectID if the
        /// client is in no project, and returns whether it is now active in projectID. When the
        /// client is in another project, no join is tried and the result is false.
        /// </summary>
        private bool EnsureInProject(string projectID)
        {
            if (HasStudioProjectDocuments())
            {
                //If we are not in the project we need to join it
                if (!StudioManager.Client.InProject)
                {
                    StudioManager.Client.JoinProject(projectID, false);
                }

                return StudioManager.Client.ActivelyInProject(projectID);
            }

            // there aren't studio project documents so we don't need to be in the project
            return true;
        }

        /// <summary>
        /// Checks and confirms the chosen mode, then runs the matching finalize routine. Setting
        /// DialogResult to None on any path keeps the dialog open.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            //Check and if needed ask question to see if we connected and should stay.
            if (AreOtherAttendeesOnline())
            {
                using (DialogQuestion dlgQuestion = new DialogQuestion())
                {
                    dlgQuestion.SetupQuestion(Resources.StrAttendeesConnected, Resources.StrAttendeesAreConnectedDoYouWishToContinue, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
                    // Cancel closes the dialog with Cancel, No keeps it open, and Yes falls
                    // through to the finalization below.
                    switch (dlgQuestion.ShowDialog(Redline.Core.DMSManager.ParentForm))
                    {
                        case DialogResult.Cancel:
                            DialogResult = DialogResult.Cancel;
                            return;
                        case DialogResult.No:
                            DialogResult = DialogResult.None;
                            return;
                    }
                }
            }

            // When this flag is set, the method returns here and no finalization is done.
            if (StudioClientUtil.FinalizeRollbackEnabled)
            {
                return;
            }

            // A session with no documents has nothing to save, so it is finalized, left and
            // deleted straight away, whatever save mode is chosen.
            if (session.SessionDocuments.Count < 1)
            {
                //finalize and delete the session
                StudioManager.Client.FinalizeSession();
                string sessionID = session.SessionID;
                StudioManager.Client.LeaveSession(true);
                StudioManager.Client.StudioWebService.DeleteSession(sessionID);
                return;
            }

            if (session.SessionDocuments.Count > 0)
            {
                //if the save option was save in specified folder make sure it is valid
                if (radioButtonSaveInFolder.Checked)
                {
                    // Checks the folder again here, because the text box cannot be edited into a
                    // path and savePath is the only source.
                    if (string.IsNullOrEmpty(savePath))
                    {
                        Redline.Core.DoErrorMessage(Resources.StrPathToSavePDFFilesNotSet);
                        DialogResult = DialogResult.None;
                        return;
                    }

                    if (!Directory.Exists(savePath))
                    {
                        Redline.Core.DoErrorMessage(Resources.StrPathToSavePDFFileNotExist);
                        DialogResult = DialogResult.None;
                        return;
                    }

                    // The subfolder is appended to the field itself, so FinalizeSaveInFolder
                    // writes into it. For example, "D:\Out" becomes "D:\Out\Review - 42".
                    if (checkBoxSessionSubfolder.Checked)
                    {
                        savePath = Path.Combine(savePath, session.SessionName + " - " + session.SessionID);
                    }

                    if (!Directory.Exists(savePath))
                    {
                        // Creates the target folder, including the subfolder, when it does not
                        // exist yet.
                        Directory.CreateDirectory(savePath);
                    }

                    FinalizeSaveInFolder();
                }
                else if (radioButtonNoSave.Checked)
                {
                    // Discarding cannot be undone, so the user must answer Yes before any document
                    // is closed.
                    DialogQuestion dlgQuestion = new DialogQuestion();
                    dlgQuestion.SetupQuestion(Resources.StrPDFFilesWillBeDiscarded, Resources.StrAreYouSureDeleteSession, DialogQuestion.DialogQuestionEnum.Yes_No);
                    DialogResult result = dlgQuestion.ShowDialog(Redline.Core.DMSManager.ParentForm);
                    if (result != DialogResult.Yes)
                    {
                        //不存档取消关闭
                        DialogResult = DialogResult.None;
                        return;
                    }

                    FinalizeNoSave();
                }
                else if (radioButtonOverwrite.Checked)
                {
                    Document doc = null;
                    List<Document> openFileList = new List<Document>();
                    bool dirtyOpenDoc = false;
                    // Finds session documents whose source path is currently open. If any of them
                    // has unsaved changes, a warning is added to the confirmation text.
                    foreach (ISessionDocument sd in session.SessionDocuments)
                    {
                        if ((doc = Redline.Core.Documents[sd.SourcePath]) != null)
                        {
                            openFileList.Add(doc);
                            dirtyOpenDoc |= doc.IsDirty;
                        }
                    }

                    //Check with user that they want to overwrite
                    string bodyText = Resources.StrAreYouSureOverwriteLocalPDFs;
                    if (dirtyOpenDoc)
                    {
                        bodyText += "\r\n\r\n" + Resources.StrNoteOriginalFilesAreOpenOverwrite;
                    }

                    DialogQuestion dlgQuestion = new DialogQuestion();
                    dlgQuestion.SetupQuestion(Resources.StrOverwriteLocalPDF, bodyText, DialogQuestion.DialogQuestionEnum.Yes_No);
                    DialogResult result = dlgQuestion.ShowDialog(Redline.Core.DMSManager.ParentForm);
                    if (result != DialogResult.Yes)
                    {
                        DialogResult = DialogResult.None;
                        return;
                    }
                    else
                    {
                        //Close any open documents
                        if (openFileList.Count > 0)
                        {
                            // Lets the application handle the open files, which may prompt the
                            // user. A false result keeps the dialog open and nothing is finalized.
                            if (!Revu.Application.CheckClosingFiles(false, openFileList))
                            {
                                DialogResult = DialogResult.None;
                                return;
                            }
                            foreach (Document file in openFileList)
                            {
                                // The files are closed without saving, so the overwrite does not
                                // run into open files.
                                Redline.Core.Documents.Close(file, false);
                            }
                        }
                        FinalizeOverwrite();
                    }
                }
            }
        }

        private void checkBoxSessionSubfolder_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void checkBoxCloseFiles_CheckedChanged(object sender, EventArgs e)
        {
            // The preference is updated only in the save modes, so the forced check in discard
            // mode does not replace the user's choice.
            if (radioButtonOverwrite.Checked || radioButtonSaveInFolder.Checked)
            {
                closeFilesPreference = checkBoxCloseFiles.Checked;
            }
        }

        /// <summary>
        /// Cleans up unmanaged and managed resources.
        /// </summary>
        /// <param name="disposing">True if called by IDispose. False if called by destructor.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container holds the designer-created components; the base class
            // handles the rest.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogFinalizeSession));
            labelSession = new System.Windows.Forms.Label();
            groupBoxIncludeMarkups = new System.Windows.Forms.GroupBox();
            listViewIncludeMarkups = new Mirilix.Core.Utilities.UI.ListViewNF();
            columnHeaderName = new System.Windows.Forms.ColumnHeader();
            columnHeaderEmail = new System.Windows.Forms.ColumnHeader();
            groupBoxSaveOptions = new System.Windows.Forms.GroupBox();
            checkBoxSessionSubfolder = new System.Windows.Forms.CheckBox();
            checkBoxCloseFiles = new System.Windows.Forms.CheckBox();
            radioButtonNoSave = new System.Windows.Forms.RadioButton();
            buttonSavePath = new System.Windows.Forms.Button();
            textBoxSavePath = new System.Windows.Forms.TextBox();
            radioButtonSaveInFolder = new System.Windows.Forms.RadioButton();
            radioButtonOverwrite = new System.Windows.Forms.RadioButton();
            buttonReport = new System.Windows.Forms.Button();
            groupBoxIncludeMarkups.SuspendLayout();
            groupBoxSaveOptions.SuspendLayout();
            SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(buttonOK, "buttonOK");
            buttonOK.Click += buttonOK_Click;

            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");

            // 
            // labelSession
            // 
            resources.ApplyResources(labelSession, "labelSessionLable");
            labelSession.Name = "labelSessionLable";
            // 
            // groupBoxIncludeMarkups
            // 
            resources.ApplyResources(groupBoxIncludeMarkups, "groupBoxIncludeMarkups");
            groupBoxIncludeMarkups.Controls.Add(listViewIncludeMarkups);
            groupBoxIncludeMarkups.Name = "groupBoxIncludeMarkups";
            groupBoxIncludeMarkups.TabStop = false;
            // 
            // listViewIncludeMarkups
            // 
            resources.ApplyResources(listViewIncludeMarkups, "listViewIncludeMarkups");
            listViewIncludeMarkups.CheckBoxes = true;
            listViewIncludeMarkups.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                columnHeaderName, columnHeaderEmail
            });
            listViewIncludeMarkups.FullRowSelect = true;
            listViewIncludeMarkups.Name = "listViewIncludeMarkups";
            listViewIncludeMarkups.UseCompatibleStateImageBehavior = false;
            listViewIncludeMarkups.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(columnHeaderName, "columnHeaderName");

            // 
            // columnHeaderEmail
            // 
            resources.ApplyResources(columnHeaderEmail, "columnHeaderEmail");

            // 
            // groupBoxSaveOptions
            // 
            resources.ApplyResources(groupBoxSaveOptions, "groupBoxSaveOptions");
            groupBoxSaveOptions.Controls.Add(checkBoxSessionSubfolder);
            groupBoxSaveOptions.Controls.Add(checkBoxCloseFiles);
            groupBoxSaveOptions.Controls.Add(radioButtonNoSave);
            groupBoxSaveOptions.Controls.Add(buttonSavePath);
            groupBoxSaveOptions.Controls.Add(textBoxSavePath);
            groupBoxSaveOptions.Controls.Add(radioButtonSaveInFolder);
            groupBoxSaveOptions.Controls.Add(radioButtonOverwrite);
            groupBoxSaveOptions.Name = "groupBoxSaveOptions";
            groupBoxSaveOptions.TabStop = false;
            // 
            // checkBoxSessionSubfolder
            // 
            resources.ApplyResources(checkBoxSessionSubfolder, "checkBoxSessionSubfolder");
            checkBoxSessionSubfolder.Name = "checkBoxSessionSubfolder";
            checkBoxSessionSubfolder.UseVisualStyleBackColor = true;
            checkBoxSessionSubfolder.CheckedChanged += checkBoxSessionSubfolder_CheckedChanged;
            // 
            // checkBoxCloseFiles
            // 
            resources.ApplyResources(checkBoxCloseFiles, "checkBoxCloseFiles");
            checkBoxCloseFiles.Name = "checkBoxCloseFiles";
            checkBoxCloseFiles.UseVisualStyleBackColor = true;
            checkBoxCloseFiles.CheckedChanged += checkBoxCloseFiles_CheckedChanged;
            // 
            // radioButtonNoSave
            // 
            resources.ApplyResources(radioButtonNoSave, "radioButtonNoSave");
            radioButtonNoSave.Name = "radioButtonNoSave";
            radioButtonNoSave.TabStop = true;
            radioButtonNoSave.UseVisualStyleBackColor = true;
            radioButtonNoSave.CheckedChanged += radioButtonNoSave_CheckedChanged;
            // 
            // buttonSavePath
            // 
            resources.ApplyResources(buttonSavePath, "buttonSavePath");
            buttonSavePath.Name = "buttonSavePath";
            buttonSavePath.UseVisualStyleBackColor = true;
            buttonSavePath.Click += buttonSavePath_Click;
            // 
            // textBoxSavePath
            // 
            resources.ApplyResources(textBoxSavePath, "textBoxSavePath");
            textBoxSavePath.Name = "textBoxSavePath";
            // 
            // radioButtonSaveInFolder
            // 
            resources.ApplyResources(radioButtonSaveInFolder, "radioButtonSaveInFolder");
            radioButtonSaveInFolder.Name = "radioButtonSaveInFolder";
            radioButtonSaveInFolder.TabStop = true;
            radioButtonSaveInFolder.UseVisualStyleBackColor = true;
            radioButtonSaveInFolder.CheckedChanged += radioButtonSaveInFolder_CheckedChanged;
            // 
            // radioButtonOverwrite
            // 
            resources.ApplyResources(radioButtonOverwrite, "radioButtonOverwrite");
            radioButtonOverwrite.Name = "radioButtonOverwrite";
            radioButtonOverwrite.TabStop = true;
            radioButtonOverwrite.UseVisualStyleBackColor = true;
            radioButtonOverwrite.CheckedChanged += radioButtonOverwrite_CheckedChanged;
            // 
            // buttonReport
            // 
            resources.ApplyResources(buttonReport, "buttonReport");
            buttonReport.Name = "buttonReport";
            buttonReport.UseVisualStyleBackColor = true;
            buttonReport.Click += buttonReport_Click;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(groupBoxIncludeMarkups);
            Controls.Add(groupBoxSaveOptions);
            Controls.Add(buttonReport);
            Controls.Add(labelSession);
            Name = "DialogFinalizeSession";
            Controls.SetChildIndex(labelSession, 0);
            Controls.SetChildIndex(buttonReport, 0);
            Controls.SetChildIndex(groupBoxSaveOptions, 0);
            Controls.SetChildIndex(groupBoxIncludeMarkups, 0);
            Controls.SetChildIndex(buttonOK, 0);
            Controls.SetChildIndex(buttonCancel, 0);
            groupBoxIncludeMarkups.ResumeLayout(false);
            groupBoxSaveOptions.ResumeLayout(false);
            groupBoxSaveOptions.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
