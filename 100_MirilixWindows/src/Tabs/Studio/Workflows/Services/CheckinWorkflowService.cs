/*
 * Runs the check-in of one project file as a series of steps that a caller invokes in turn:
 * readiness checks, a save prompt and its cancel check, an optional comment dialog and its cancel
 * check, then the check-in shown behind a progress dialog. The constructor supplies the prompt
 * flag and the default comment. PromptForComment may replace the comment, and it records a cancel
 * in a flag that ThrowIfCanceledComment reads later, so the prompt must run before that check. The
 * dialog prompt agent and the integration service are created on first read unless a caller sets
 * them beforehand, and each can be set only once.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Properties;
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Studio.Client;
using IRevuIntegrationService = Mirilix.Windows.Tabs.Studio.Services.Abstractions.IRevuIntegrationService;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    using Redline = Mirilix.Framework.Redline;
    public class CheckinWorkflowService : ICheckinWorkflowService
    {
        private readonly IProjectContext mProjectContext;
        private readonly IStudioProjectFile mProjectFile;

        private IStudioProjectFileSystem mProjectFileSystem;
        private IProjectDialogPromptService mProjectDialogPromptAgent;

        /// <summary>
        /// Set only by PromptForComment when the dialog returns Cancel, and never cleared
        /// afterwards. Once the user cancels, every later ThrowIfCanceledComment on this instance
        /// throws.
        /// </summary>
        private bool mDidUserCancelComment;

        private IRevuIntegrationService mRevuIntegration;

        public CheckinWorkflowService(IProjectContext pProjectContext, IStudioProjectFile pProjectFile, bool pEnablePromptForComment, string pDefaultComment)
        {
            this.mProjectContext = pProjectContext;
            this.mProjectFile = pProjectFile;
            this.EnablePromptForComment = pEnablePromptForComment;
            this.Comment = pDefaultComment;
            this.mDidUserCancelComment = false;
        }

        /// <summary>
        /// Creates the default integration service on the first read. The setter rejects null with
        /// ArgumentNullException, and it throws InvalidOperationException if a service is already
        /// present, including one created by an earlier read. A replacement must therefore be set
        /// before AutoSave or anything else reads this property.
        /// </summary>
        public IRevuIntegrationService RevuIntegration
        {
            get
            {
                if (this.mRevuIntegration == null)
                {
                    this.mRevuIntegration = new RevuIntegrationService();
                }
                return this.mRevuIntegration;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if (this.mRevuIntegration != null)
                {
                    throw new InvalidOperationException();
                }
                this.mRevuIntegration = value;
            }
        }

        /// <summary>
        /// The default agent is built from the project context given to the constructor. Null and a
        /// second assignment both throw InvalidOperationException, and so does any assignment after
        /// the getter has created the default.
        /// </summary>
        public IProjectDialogPromptService ProjectDialogPromptAgent
        {
            get
            {
                if (this.mProjectDialogPromptAgent == null)
                {
                    this.mProjectDialogPromptAgent = new ProjectDialogPromptService(mProjectContext);
                }
                return this.mProjectDialogPromptAgent;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (this.mProjectDialogPromptAgent != null)
                {
                    throw new InvalidOperationException();
                }
                this.mProjectDialogPromptAgent = value;
            }
        }

        /// <summary>
        /// Starts as the default comment from the constructor. Only an OK result from the comment
        /// dialog replaces it, so with prompting disabled, or on any other result, the default is
        /// what gets checked in.
        /// </summary>
        public string Comment
        {
            get; private set;
        }

        public bool EnablePromptForComment
        {
            get; private set;
        }

        /// <summary>
        /// The checks run in a fixed order and the first failure throws, with a message naming the
        /// file: missing working copy, then conflict, then offline edit, then check-in not
        /// supported. A file that both lacks a working copy and has a conflict reports only the
        /// missing working copy.
        /// </summary>
        public void ThrowIfNotReady()
        {
             IStudioProjectFileSystem fs = mProjectContext.GetFileSystem();
            if (!fs.IsWorkingCopyReady(this.mProjectFile))
            {
                throw new InvalidOperationException(string.Format(Resources.ErrStrTheWorkingCopyForXDoesNotExist, this.mProjectFile.Name));
            }
            if (this.mProjectContext.HasConflictFor(this.mProjectFile))
            {
                throw new InvalidOperationException(string.Format(Resources.ErrStrTheProjectFileXHasAConflict, this.mProjectFile.Name));
            }
            if (this.mProjectContext.HasRogueEdit(this.mProjectFile))
            {
                throw new InvalidOperationException(string.Format(Resources.ErrStrTheProjectFileXHasAnOfflineEdit, this.mProjectFile.Name));
            }
            if (!this.mProjectContext.IsFeatureSupported(Mirilix.Studio.Client.Feature.CheckIn))
            {
                throw new InvalidOperationException(Resources.ErrStrUnableToPerformCheckIn);
            }
        }

        public void PromptToSave()
        {
            // The single file is wrapped in a list because the agent's prompt takes a collection.
            // ThrowIfCanceledSave later asks the same agent instance whether this prompt was
            // canceled.
            this.ProjectDialogPromptAgent.PromptToSave(new System.Collections.Generic.List<IStudioProjectFile>
            {
                this.mProjectFile
            });
        }

        public void ThrowIfCanceledSave()
        {
            this.ProjectDialogPromptAgent.ThrowIfPromptToSaveCanceled();
        }

        public void PromptForComment()
        {
            if (!this.EnablePromptForComment)
            {
                return;
            }
            // Called off the UI thread, the method re-invokes itself on the application thread and
            // returns. The re-entry repeats the EnablePromptForComment check and then shows the
            // dialog there.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action(PromptForComment));
                return;
            }
            using (DialogCheckInProjectFile dcipf = new DialogCheckInProjectFile())
            {
                dcipf.ProjectFilePath = this.mProjectContext.GetURIFor(this.mProjectFile);
                System.Windows.Forms.DialogResult result = dcipf.ShowDialog(Redline.Core.DMSManager.ParentForm);
                // Only OK and Cancel change state. Any other result leaves both the comment and
                // the cancel flag untouched, so the check-in goes ahead with the current comment.
                switch (result)
                {
                    case System.Windows.Forms.DialogResult.OK:
                        Comment = dcipf.Comment;
                        break;

                    case System.Windows.Forms.DialogResult.Cancel:
                        this.mDidUserCancelComment = true;
                        break;
                }
            }
        }

        public void ThrowIfCanceledComment()
        {
            // With prompting disabled no dialog could have set the flag, so the method returns
            // without looking at it.
            if (!this.EnablePromptForComment)
            {
                return;
            }
            if (this.mDidUserCancelComment)
            {
                throw new OperationCanceledException();
            }
        }

        public void PerformCheckin()
        {
            // The model takes the client's active project rather than the stored project context,
            // together with this file and the current comment. PromptForComment must therefore run
            // first for a typed comment to be used.
            CheckInProjectFileModel cifpfm = new CheckInProjectFileModel(StudioManager.Client.ActiveProject, this.mProjectFile, this.Comment);

            using (ProgressTaskView ptv = new ProgressTaskView(cifpfm))
            {
                // The progress view runs the model modally over the parent form with the
                // configured show-dialog delay, and the view is disposed when the dialog closes.
                ptv.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }

        /// <summary>
        /// Delegates to the integration service, which is created on first use if nothing was
        /// injected. A failed save counts as a cancel, so the check-in does not run on unsaved
        /// content.
        /// </summary>
        public void AutoSave(System.Collections.Generic.IEnumerable<Document> documents)
        {
            if (!this.RevuIntegration.AutoSave(documents))
            {
                throw new OperationCanceledException();
            }
        }
    }
}
