/*
 * Checks out a set of project files as one workflow. ThrowIfNotReady rejects the set if any file
 * fails the checkout-ready specification. PromptToSave and ThrowIfPromptToSaveCanceled delegate to
 * a lazily created prompt agent. PerformCheckout runs one CheckOutProjectFilesModel for all files
 * inside a modal progress dialog. The file sequence is stored as given and enumerated again by
 * each of these calls.
 */
namespace Mirilix.Windows.Tabs.Studio.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Mirilix.Windows.Properties;
    using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
    using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
    using Mirilix.Windows.Tabs.Studio.Specifications;
    using Mirilix.Windows.Tabs.Studio.UIModels;
    using Mirilix.Windows.Tabs.Studio.Utilities;
    using Mirilix.Windows.Tabs.Studio.Views;

    public class CheckoutWorkflowService : ICheckoutWorkflowService
    {
        private readonly IProjectContext m_oProjectContext;
        private readonly IEnumerable<IProjectFile> m_oProjectFiles;
        private IProjectDialogPromptService m_oProjectDialogPromptAgent = null;

        public CheckoutWorkflowService(IProjectContext pProjectContext, IEnumerable<IProjectFile> pProjectFiles)
        {
            this.m_oProjectContext = pProjectContext;
            this.m_oProjectFiles = pProjectFiles;
        }

        /// <summary>
        /// Created from the project context on first read. A replacement may be set once, and only
        /// before any read, because a null value and an already filled field both throw
        /// InvalidOperationException.
        /// </summary>
        public IProjectDialogPromptService ProjectDialogPromptAgent
        {
            get
            {
                if (this.m_oProjectDialogPromptAgent == null)
                {
                    this.m_oProjectDialogPromptAgent = new ProjectDialogPromptService(this.m_oProjectContext);
                }

                return this.m_oProjectDialogPromptAgent;
            }

            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (this.m_oProjectDialogPromptAgent != null)
                {
                    throw new InvalidOperationException();
                }

                this.m_oProjectDialogPromptAgent = value;
            }
        }

        public void PerformCheckout()
        {
            CheckOutProjectFilesModel checkoutModel = new CheckOutProjectFilesModel(this.m_oProjectContext, this.m_oProjectFiles);

            // Count() chooses the dialog: with three files the dual-progress view is shown, and
            // with one file or none the single progress view.
            if (this.m_oProjectFiles.Count() > 1)
            {
                using (DualProgressTaskView view = new DualProgressTaskView(checkoutModel))
                {
                    view.ShowDialog(Revu.Application, StudioConfig.Instance.ShowDialogDelay);
                }
            }
            else
            {
                using (ProgressTaskView view = new ProgressTaskView(checkoutModel))
                {
                    view.ShowDialog(Revu.Application, StudioConfig.Instance.ShowDialogDelay);
                }
            }
        }

        public void ThrowIfNotReady()
        {
            ProjectFileCheckoutReadySpecification readySpecification = new ProjectFileCheckoutReadySpecification(this.m_oProjectContext);

            foreach (IProjectFile projectFile in this.m_oProjectFiles)
            {
                // Stops at the first file that fails and names it in the message, so later files
                // are not checked.
                if (!readySpecification.IsSpecifiedBy(projectFile))
                {
                    throw new InvalidOperationException(string.Format(Resources.ErrStrXIsNotAvailableForCheckout, projectFile.Name));
                }
            }
        }

        public void PromptToSave()
        {
            // The whole set goes to one prompt, and the cancel check below asks the same agent
            // instance.
            this.ProjectDialogPromptAgent.PromptToSave(this.m_oProjectFiles);
        }

        public void ThrowIfPromptToSaveCanceled()
        {
            this.ProjectDialogPromptAgent.ThrowIfPromptToSaveCanceled();
        }
    }
}
