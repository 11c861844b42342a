using System;
using System.Windows.Forms;
using Mirilix.Revu;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.Specifications;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// A workflow service that facilitates all the nuances of performing the
    /// "Revert Changes" operation within a project at the product-level.
    /// </summary>
    public class RevertChangesWorkflowService : IRevertChangesWorkflowService
    {
        #region Properties

        /// <summary>
        /// Gets or sets the reminder agent to use when prompting the user to confirm
        /// actions.
        /// </summary>
        public IRevuReminderService ReminderAgent
        {
            // Created on first read; once created, the setter can no longer replace it.
            get
            {
                // Lazy initialization
                if (null == mReminderAgent)
                {
                    mReminderAgent = new RevuReminderService();
                }
                return mReminderAgent;
            }

            // Injection only works before the first read of ReminderAgent, and null is always
            // rejected.
            set
            {
                if (null == value)
                {
                    throw new InvalidOperationException();
                }
                if (null != mReminderAgent)
                {
                    throw new InvalidOperationException();
                }

                mReminderAgent = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RevertChangesWorkflowService"/> class.
        /// </summary>
        /// <param name="pProjectContext">The project context used for this workflow.</param>
        /// <param name="pProjectFile">The project file used for this workflow.</param>
        public RevertChangesWorkflowService(
            IProjectContext pProjectContext, IProjectFile pProjectFile
            )
        {
            mProjectContext = pProjectContext;
            mProjectFile = pProjectFile;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Throws an exception if this workflow is not ready to commence.
        /// </summary>
        public void ThrowIfNotReady()
        {
            // A new specification is built on every call, so readiness reflects the project
            // context at call time.
            var readySpec = new RevertChangesReadySpecification(mProjectContext);
            if (!readySpec.IsSpecifiedBy(mProjectFile))
            {
                // The message names the file so the user knows which original copy is missing.
                throw new InvalidOperationException(
                    string.Format(
                        Resources.ErrStrUnableToRevertChangesBecauseTheOriginalCopyForXCouldNotBeFound,
                        mProjectFile.Name
                        )
                    );
            }
        }

        /// <summary>
        /// Performs the prompt to discard changes.
        /// </summary>
        public void PromptToDiscardChanges()
        {
            // Records the answer in the reminder agent; ThrowIfDiscardChangesCanceled is what
            // reports a cancel.
            ReminderAgent.RevertChangesPrompt();
        }

        /// <summary>
        /// Throws an exception if prompt to discard changes is cancelled.
        /// </summary>
        public void ThrowIfDiscardChangesCanceled()
        {
            ReminderAgent.ThrowIfRevertChangesPromptCanceled();
        }

        /// <summary>
        /// Performs the revert changes operation.
        /// </summary>
        public void PerformRevertChanges()
        {
            var model = new RevertChangesModel(mProjectContext, mProjectFile);
            using (var view = new ProgressTaskView(model))
            {
                // The view takes StudioConfig.Instance.ShowDialogDelay, so a quick revert may
                // finish without the progress dialog showing.
                view.ShowDialog(Revu.Application, StudioConfig.Instance.ShowDialogDelay);
            }
        }

        #endregion

        #region Delegated Members and Properties

        // Readonly variables
        private readonly IProjectContext mProjectContext;
        private readonly IProjectFile mProjectFile;

        // Instances
        private IRevuReminderService mReminderAgent;

        #endregion
    }
}
