/*
 * Pushes one project file's local working copy through a check-in style flow, driven by Execute in
 * a fixed order. The flow first checks that the working copy exists, then offers to save the
 * file's open document if it has unsaved edits. It then optionally asks for a comment and a
 * major/minor choice, and finally hands all of this to UpdateServerCopyModel under a progress
 * dialog. Each prompt method only records a cancel in a private flag, and its paired ThrowIf
 * method turns that flag into an OperationCanceledException, so each ThrowIf must run after its
 * prompt.
 */
using System;
using System.Windows.Forms;
using Mirilix.Studio.Client;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Views;
using DradeZa;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Framework.DocComponents;
using Mirilix.Redline.Dialogs;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    using ProjectContext = Mirilix.Windows.Tabs.Studio.Models.ProjectContext;
    using IStudioProjectFile = Mirilix.Studio.Client.IStudioProjectFile;
    using StudioClientUtil = Mirilix.Studio.Client.SDK.ServerConfigurationManager;
    using Redline = Mirilix.Framework.Redline;
    class UpdateServerCopyWorkflow : IUpdateServerCopyWorkflow
    {
        private readonly IProjectContext _projectContext;
        private readonly IStudioProjectFile _projectFile;
        private readonly bool _showCommentPrompt;
        private string _comment;
        /// <summary>
        /// Nullable, but the constructor always assigns it; it is replaced by the dialog's choice
        /// only when the comment dialog returns OK.
        /// </summary>
        private bool? _isMajor;
        /// <summary>
        /// Set by PromptToSave and PromptForComment and never cleared, so once a prompt is canceled
        /// every later ThrowIf call on this instance throws.
        /// </summary>
        private bool _cancelSave;
        private bool _cancelUpdateComment;

        public UpdateServerCopyWorkflow(IProjectContext pProjectContext, IStudioProjectFile pProjectFile, bool pEnablePromptForComment, string pDefaultComment, bool pIsMajor = false)
        {
            if (pProjectContext == null)
            {
                throw new ArgumentNullException("pProjectContext");
            }
            if (pProjectFile == null)
            {
                throw new ArgumentNullException("pProjectFile");
            }

            _projectContext = pProjectContext;
            _projectFile = pProjectFile;
            _showCommentPrompt = pEnablePromptForComment;
            _comment = pDefaultComment;
            _isMajor = pIsMajor;
        }

        /// <summary>
        /// Throws InvalidOperationException naming the file when the file system reports its
        /// working copy is not ready, stopping Execute before any dialog is shown.
        /// </summary>
        public void ThrowIfNotReady()
        {
            IStudioProjectFileSystem fileSystem = _projectContext.GetFileSystem();
            if (!fileSystem.IsWorkingCopyReady(_projectFile))
            {
                throw new InvalidOperationException(string.Format(Mirilix.Windows.Properties.Resources.ErrStrTheWorkingCopyForXDoesNotExist, _projectFile.Name));
            }
        }

        public void PromptToSave()
        {
            // When called off the UI thread, the method re-runs itself through the application
            // invoker and returns, so the dialog is only ever shown from the invoker's thread.
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().Invoke(new Action(PromptToSave));
                return;
            }

            var projectRepository = _projectContext as ProjectContext;
            var dmsProjectDocument = projectRepository.GetOpenDocumentFor(_projectFile, AStudioProjectDocComponent.DocType.eDMSProjectDocComponentType);
            // If the file has no open DMS document, or the document has no unsaved changes,
            // nothing is prompted and _cancelSave stays false.
            if (dmsProjectDocument != null && dmsProjectDocument.Document != null)
            {
                var document = dmsProjectDocument.Document;
                if (document.IsDirty)
                {

                    using (DialogPromptSave dialog = new DialogPromptSave(document.FileName))
                    {
                        // Only Cancel and Yes are handled; any other result leaves the document
                        // unsaved and lets the workflow continue.
                        switch (dialog.ShowDialog(Redline.Core.DMSManager.ParentForm))
                        {
                            case DialogResult.Cancel:
                                _cancelSave = true;
                                break;
                            case DialogResult.Yes:
                                var parentForm = Revu.Application.FindDocumentContext(document);
                                // Defaults to -1 when no document context or canvas is found;
                                // otherwise the canvas's progress ID is passed to Save.
                                var progressbarId = -1;
                                if (parentForm != null && parentForm.DocumentCanvas != null)
                                {
                                    progressbarId = parentForm.DocumentCanvas.ProgressID;
                                }
                                document.Save(APreferences.Keg.DocumentSaveMode, progressbarId);
                                break;
                        }
                    }
                }
            }
        }

        public void ThrowIfPromptToSaveCanceled()
        {
            if (_cancelSave)
            {
                throw new OperationCanceledException();
            }
        }

        public void PromptForComment()
        {
            // With prompting disabled, the default comment and pIsMajor from the constructor are
            // used unchanged.
            if (!_showCommentPrompt)
            {
                return;
            }

            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().Invoke(new Action(PromptForComment));
                return;
            }

            using (DialogCheckInProjectFile dialog = new DialogCheckInProjectFile())
            {
                dialog.ProjectFilePath = _projectContext.GetURIFor(_projectFile);
                dialog.IsMajorMinorVisible = StudioClientUtil.MajorMinorVersionsEnabled;

                // If either the major or the minor part of the current version number comes back
                // null, both option labels fall back to the plain text without numbers.
                Tuple<string, string> versionNumbers = StudioFileVersionNumber.FindMajorAndMinorVersionNumbers(_projectFile.VersionNumber);
                string strMajorVersionNumber = versionNumbers.Item1;
                string strMinorVersionNumber = versionNumbers.Item2;

                if (strMajorVersionNumber != null && strMinorVersionNumber != null)
                {
                    dialog.IsMajorText = string.Format("{0} ({1})", Resources.StrMajor, strMajorVersionNumber);
                    dialog.IsMinorText = string.Format("{0} ({1})", Resources.StrMinor, strMinorVersionNumber);
                }
                else
                {
                    dialog.IsMajorText = Resources.StrMajor;
                    dialog.IsMinorText = Resources.StrMinor;
                }

                DialogResult selection = dialog.ShowDialog(Redline.Core.DMSManager.ParentForm);
                // OK stores the dialog's comment and major flag, and Cancel marks the workflow
                // canceled; any other result keeps the constructor defaults.
                switch (selection)
                {
                    case DialogResult.OK:
                        _comment = dialog.Comment;
                        _isMajor = dialog.IsMajor;
                        break;

                    case DialogResult.Cancel:
                        _cancelUpdateComment = true;
                        break;
                }
            }
        }

        public void ThrowIfPromptForCommentCanceled()
        {
            // Mirrors the early return in PromptForComment, so a disabled prompt can never report
            // a cancel.
            if (!_showCommentPrompt)
            {
                return;
            }

            if (_cancelUpdateComment)
            {
                throw new OperationCanceledException();
            }
        }

        public void PerformUpdateServerCopy()
        {
            // setup the model to perform the action on.
            UpdateServerCopyModel kModel = new UpdateServerCopyModel(_projectContext, _projectFile, _comment, _isMajor);
            // The model receives whichever comment and major flag are current at this point: the
            // constructor defaults, or the values entered in the comment dialog.
            using (ProgressTaskView progressTaskView = new ProgressTaskView(kModel))
            {
                progressTaskView.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }

        public void Execute()
        {
            // Any exception, including OperationCanceledException from a canceled prompt,
            // propagates to the caller and skips the remaining steps, so nothing reaches the
            // server after a cancel.
            ThrowIfNotReady();
            PromptToSave();
            ThrowIfPromptToSaveCanceled();
            PromptForComment();
            ThrowIfPromptForCommentCanceled();
            PerformUpdateServerCopy();
        }
    }
}
