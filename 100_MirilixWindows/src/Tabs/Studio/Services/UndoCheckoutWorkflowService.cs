using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Revu;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// A workflow service that facilitates all the nuances of performing the
    /// "Undo Checkout" operation within a project at the product-level.
    /// </summary>
    public class UndoCheckoutWorkflowService : IUndoCheckoutWorkflowService
    {
        #region Properties

        /// <summary>
        /// Gets or sets the reminder agent to use when prompting the user to confirm
        /// actions.
        /// </summary>
        public IRevuReminderService RevuReminderAgent
        {
            // Created on first read; after that the setter can no longer replace it.
            get
            {
                // Lazy initialization
                if (null == mReminderAgent)
                {
                    mReminderAgent = new RevuReminderService();
                }
                return mReminderAgent;
            }

            // Injection only works before the first read, and null is always rejected.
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
        /// Initializes a new instance of the <see cref="UndoCheckoutWorkflowService"/> class.
        /// </summary>
        /// <param name="pProjectContext">The project context used for this workflow.</param>
        /// <param name="pProjectFiles">The target project files used by this workflow.</param>
        public UndoCheckoutWorkflowService(
            IProjectContext pProjectContext, IEnumerable<IProjectFile> pProjectFiles
            )
        {
            mProjectContext = pProjectContext;
            // The sequence is stored as given and enumerated again by Count() and by the model, so
            // a lazy query runs more than once.
            mProjectFiles = pProjectFiles;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Prompts the user to discard changes.
        /// </summary>
        /// <param name="pRevokeCheckout">Set to true if the operation is to revoke checkout, false otherwise.</param>
        public void PromptToDiscardChanges(bool pRevokeCheckout)
        {
            // Revoke and undo use different prompts, but both are checked by the one undo-checkout
            // cancel method.
            if (pRevokeCheckout)
            {
                RevuReminderAgent.RevokeCheckoutPrompt();
            }
            else
            {
                RevuReminderAgent.UndoCheckoutPrompt();
            }
        }

        /// <summary>
        /// Throws an exception if prompt to discard changes is cancelled.
        /// </summary>
        public void ThrowIfDiscardChangesCanceled()
        {
            RevuReminderAgent.ThrowIfUndoCheckoutPromptCanceled();
        }

        /// <summary>
        /// Performs the undo checkout operation
        /// </summary>
        /// <param name="pRevokeCheckout">Set to true if the operation is to revoke checkout, false otherwise.</param>
        public void PerformUndoCheckout(bool pRevokeCheckout)
        {
            var model = new UndoCheckOutOnProjectFilesModel(
                mProjectContext, mProjectFiles, pRevokeCheckout
                );

            // More than one file gets the dual progress view; zero or one file gets the single
            // view.
            if (mProjectFiles.Count() > 1)
            {
                using (var view = new DualProgressTaskView(model))
                {
                    view.ShowDialog(
                        Revu.Application, StudioConfig.Instance.ShowDialogDelay
                        );
                }
            }
            else
            {
                using (var view = new ProgressTaskView(model))
                {
                    view.ShowDialog(
                        Revu.Application, StudioConfig.Instance.ShowDialogDelay
                        );
                }
            }
        }

        #endregion

        #region Delegated Members and Properties

        // Readonly variables
        private readonly IProjectContext mProjectContext;
        private readonly IEnumerable<IProjectFile> mProjectFiles;

        // Instances
        private IRevuReminderService mReminderAgent;

        #endregion
    }
}
