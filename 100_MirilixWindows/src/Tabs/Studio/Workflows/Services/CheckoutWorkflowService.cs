/*
 * Checks out one or more project files. ThrowIfNotReady tests every file against the
 * checkout-readiness specification, PromptToSave and ThrowIfPromptToSaveCanceled ask the user to
 * save the files and stop on a cancel, and PerformCheckout runs the checkout model behind a
 * progress dialog. Each step enumerates the sequence given to the constructor again. The prompt
 * agent is built from the project context on first read unless set beforehand, and can be set only
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Specifications;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Studio.Client;
using IProjectDialogPromptService = Mirilix.Windows.Tabs.Studio.Projects.Services.IProjectDialogPromptService;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    using Redline = Mirilix.Framework.Redline;
    public class CheckoutWorkflowService : ICheckoutWorkflowService
    {
        private readonly IProjectContext mProjectContext;
        /// <summary>
        /// Stored exactly as passed in, so a lazily evaluated sequence is evaluated again by Count,
        /// by the foreach and by each agent call.
        /// </summary>
        private readonly IEnumerable<IStudioProjectFile> mProjectFiles;
        private IProjectDialogPromptService mProjectDialogPromptAgent;

        public CheckoutWorkflowService(IProjectContext pProjectContext, IEnumerable<IStudioProjectFile> pProjectFiles)
        {
            this.mProjectContext = pProjectContext;
            this.mProjectFiles = pProjectFiles;
        }

        /// <summary>
        /// Null, a second assignment, or any assignment after the getter has created the default
        /// throws InvalidOperationException.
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

        public void PerformCheckout()
        {
            CheckOutProjectFilesModel copfm = new CheckOutProjectFilesModel(this.mProjectContext, this.mProjectFiles);

            // More than one file uses the dual progress view, while a single file or an empty
            // sequence uses the plain one. For example, three files give a Count of 3 and the dual
            // view.
            if (this.mProjectFiles.Count() > 1)
            {
                using (DualProgressTaskView ptv = new DualProgressTaskView(copfm))
                {
                    ptv.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
                }
            }
            else
            {
                using (ProgressTaskView ptv = new ProgressTaskView(copfm))
                {
                    ptv.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
                }
            }
        }

        public void ThrowIfNotReady()
        {
            ProjectFileCheckoutReadySpecification checkoutReadySpecification = new ProjectFileCheckoutReadySpecification(this.mProjectContext);

            foreach (IStudioProjectFile project_file in this.mProjectFiles)
            {
                // Stops at the first file that fails the specification, so the message names only
                // that file and later files go unchecked. An empty sequence passes without
                // throwing.
                if (!checkoutReadySpecification.IsSpecifiedBy(project_file))
                {
                    throw new InvalidOperationException(string.Format(Resources.ErrStrXIsNotAvailableForCheckout, project_file.Name));
                }
            }
        }

        public void PromptToSave()
        {
            this.ProjectDialogPromptAgent.PromptToSave(this.mProjectFiles);
        }

        public void ThrowIfPromptToSaveCanceled()
        {
            this.ProjectDialogPromptAgent.ThrowIfPromptToSaveCanceled();
        }
    }
}
