/*
 * Discards local changes to one project file. ThrowIfNotReady requires the revert-readiness
 * specification to pass, PromptToDiscardChanges and ThrowIfDiscardChangesCanceled ask the user to
 * confirm and stop on a cancel, and PerformRevertChanges runs the revert model behind a progress
 * dialog. The reminder service is created on first read unless set beforehand, and can be set only
 * once.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Specifications;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Studio.Client;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    using Redline = Mirilix.Framework.Redline;
    public class RevertChangesWorkflowService : IRevertChangesWorkflowService
    {
        private readonly IProjectContext mProjectContext;
        private readonly IStudioProjectFile mProjectFile;
        private IRevuReminderService mRevuReminderService;

        public RevertChangesWorkflowService(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            this.mProjectContext = pProjectContext;
            this.mProjectFile = pProjectFile;
        }

        /// <summary>
        /// Null, a second assignment, or any assignment after the getter has run throws
        /// InvalidOperationException. A replacement must therefore be set before either prompt
        /// method is called.
        /// </summary>
        public IRevuReminderService ReminderAgent
        {
            get
            {
                if (this.mRevuReminderService == null)
                {
                    this.mRevuReminderService = new RevuReminderService();
                }
                return this.mRevuReminderService;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (this.mRevuReminderService != null)
                {
                    throw new InvalidOperationException();
                }
                this.mRevuReminderService = value;
            }
        }

        public void ThrowIfNotReady()
        {
            RevertChangesReadySpecification revertChangesReadySpecification = new RevertChangesReadySpecification(this.mProjectContext);

            // Any failure of the specification is reported with the resource message about the
            // original copy, formatted with the file's name.
            if (!revertChangesReadySpecification.IsSpecifiedBy(this.mProjectFile))
            {
                throw new InvalidOperationException(string.Format(Resources.ErrStrUnableToRevertChangesBecauseTheOriginalCopyForXCouldNotBeFound, this.mProjectFile.Name));
            }
        }

        public void PromptToDiscardChanges()
        {
            this.ReminderAgent.RevertChangesPrompt();
        }

        public void ThrowIfDiscardChangesCanceled()
        {
            this.ReminderAgent.ThrowIfRevertChangesPromptCanceled();
        }

        public void PerformRevertChanges()
        {
            RevertChangesModel rom = new RevertChangesModel(this.mProjectContext, this.mProjectFile);

            // The progress view is disposed when the dialog closes, even if running the model
            // throws.
            using (ProgressTaskView ptv = new ProgressTaskView(rom))
            {
                ptv.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }
    }
}
