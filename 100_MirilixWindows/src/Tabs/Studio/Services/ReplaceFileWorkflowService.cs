using System;
using DradeZa;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.Views;
using System.Windows.Forms;

using Mirilix.Windows.Tabs.Studio.Utilities;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// A workflow service that facilitates all the nuances of performing a "Replace File" 
    /// operation within a project at the product-level.
    /// </summary>
    public class ReplaceFileWorkflowService : IReplaceFileWorkflowService
    {
        #region Properties

        /// <summary>
        /// Gets or sets the replace file agent to use when processing the replace file
        /// operation.
        /// </summary>
        public IReplaceFileTransition ReplaceFileAgent
        {
            // The default agent is created on first read, after which the setter always throws.
            get
            {
                // Lazy initialization
                if (null == mReplaceFileAgent)
                {
                    mReplaceFileAgent = new ActiveReplaceFileTransition(mProjectContext);
                }
                return mReplaceFileAgent;
            }

            // Injection is allowed only once and only before the getter has run, since the getter
            // fills the field; null is always rejected.
            set
            {
                if (null == value)
                {
                    throw new InvalidOperationException();
                }
                if (null != mReplaceFileAgent)
                {
                    throw new InvalidOperationException();
                }

                mReplaceFileAgent = value;
            }
        }

        /// <summary>
        /// Gets or sets the reminder agent to use when prompting the user to confirm
        /// actions.
        /// </summary>
        public IRevuReminderService ReminderAgent
        {
            // Same lazy rule as ReplaceFileAgent: reading first creates the default and locks out
            // the setter.
            get
            {
                // Lazy initialization
                if (null == mReminderAgent)
                {
                    mReminderAgent = new RevuReminderService();
                }
                return mReminderAgent;
            }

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
        /// Initializes a new instance of the <see cref="ReplaceFileWorkflowService"/> class.
        /// </summary>
        /// <param name="pProjectContext">The project context used for this workflow.</param>
        /// <param name="pProjectFile">The project file used by this workflow.</param>
        public ReplaceFileWorkflowService(
            IProjectContext pProjectContext, IProjectFile pProjectFile
            )
        {
            mProjectContext = pProjectContext;
            // The project file is wrapped in a single token so that specifying the file, checking
            // for cancel and updating the document all share the same state.
            mProjectFileToken = new ProjectFileToken(pProjectFile);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Performs the prompt to replace file.
        /// </summary>
        public void PromptToReplaceFile()
        {
            // Cancellation is not raised here; the caller must follow with
            // ThrowIfPromptToReplaceFileCanceled.
            ReminderAgent.ReplaceFilePrompt();
        }

        /// <summary>
        /// Throws an exception if prompt to replace file is cancelled.
        /// </summary>
        public void ThrowIfPromptToReplaceFileCanceled()
        {
            ReminderAgent.ThrowIfReplaceFilePromptCanceled();
        }


        /// <summary>
        /// Performs the replace file operation.
        /// </summary>
        public void PerformReplaceFile()
        {
            // Expected after PromptUserToSpecifyFile and its cancel check, since the token is what
            // carries the chosen file.
            ReplaceFileAgent.UpdateActiveDocument(mProjectFileToken);
        }

        /// <summary>
        /// Prompts the user to specify the file to use when replacing the file.
        /// </summary>
        public void PromptUserToSpecifyFile()
        {
            // The choice is stored in the token rather than returned, and cancellation is checked
            // separately.
            ReplaceFileAgent.PromptUserToSpecifyFile(mProjectFileToken);
        }

        /// <summary>
        /// Throws an exception if the prompt to specify the file to use when replacing
        /// the file is canceled.
        /// </summary>
        public void ThrowIfPromptUserToSpecifyFileCanceled()
        {
            ReplaceFileAgent.ThrowIfPromptUserToSpecifyFileCanceled(mProjectFileToken);
        }

        #endregion

        #region Delegated Members and Properties

        // Readonly variables
        private readonly IProjectContext mProjectContext;
        private readonly IProjectFileToken mProjectFileToken;

        // Instances
        private IRevuReminderService mReminderAgent;
        private IReplaceFileTransition mReplaceFileAgent;

        #endregion
    }
}
