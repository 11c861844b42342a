/*
 * Checks out one or more project files. It validates that every file is ready and free of a cache
 * conflict, asks the user to save open changes, and then runs the checkout in a progress dialog.
 * Execute calls these steps in that order, and a failed check or a canceled save prompt throws
 * before anything is checked out. All steps use the file array given to the constructor. The
 * prompt agent is created lazily unless injected once beforehand.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;


using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Specifications;
using Mirilix.Studio.Client.Projects.PendingChanges;
using Mirilix.Studio.Client.Utilities;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    using IStudioProjectFile = Mirilix.Studio.Client.IStudioProjectFile;
    using StudioPathString = Mirilix.Framework.DMS.StudioPathString;
    using Mirilix.Windows.Tabs.Studio.Specifications;
    using Redline = Mirilix.Framework.Redline;
    using IProjectDialogPromptService = Mirilix.Windows.Tabs.Studio.Projects.Services.IProjectDialogPromptService;
    using StudioContainer = Mirilix.Windows.Tabs.Studio.Models.StudioContainer;
    internal class CheckoutWorkflow : ICheckoutWorkflow
    {
        private readonly IProjectContext projectContext;
        private readonly IEnumerable<IStudioProjectFile> projectFiles;
        private IProjectDialogPromptService projectDialogPromptAgent;
        
        /// <summary>
        /// Rejects a null context, a null or empty file array, and any null entry. The array
        /// reference is stored as given, so the caller's array is what all steps iterate.
        /// </summary>
        public CheckoutWorkflow(IProjectContext pProjectContext, params IStudioProjectFile[] pProjectFiles)
        {
            if (pProjectContext == null)
            {
                throw new ArgumentNullException("pProjectContext");
            }
            if (pProjectFiles == null)
            {
                throw new ArgumentNullException("pProjectFiles");
            }
            if (pProjectFiles.Count() < 1)
            {
                throw new ArgumentException("Requires at least one IStudioProjectFile.");
            }
            for (int i = 0; i < pProjectFiles.Count(); i++)
            {
                if (pProjectFiles[i] == null)
                {
                    throw new ArgumentException("Null IStudioProjectFile references are not supported.");
                }
            }

            this.projectContext = pProjectContext;
            this.projectFiles = pProjectFiles;
        }

        public IProjectDialogPromptService ProjectDialogPromptAgent
        {
            get
            {
                if (projectDialogPromptAgent == null)
                    projectDialogPromptAgent = new ProjectDialogPromptService(this.projectContext);

                return projectDialogPromptAgent;
            }

            // Injection works once and only before the first read, because the getter creates a
            // default agent.
            set
            {
                if (value == null)
                    throw new InvalidOperationException();

                if (projectDialogPromptAgent != null)
                    throw new InvalidOperationException();

                projectDialogPromptAgent = value;
            }
        }

        public virtual void PerformCheckout()
        {
            var model = new CheckOutProjectFilesModel(this.projectContext, this.projectFiles);

            // Several files use the dual progress view, and a single file uses the plain progress
            // view. Both views get the same model.
            if (this.projectFiles.Count() > 1)
            {
                using (var view = new DualProgressTaskView(model))
                {
                    view.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
                }
            }
            else
            {
                using (var view = new ProgressTaskView(model))
                {
                    view.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
                }
            }
        }
        
        public virtual void ThrowIfNotReady()
        {
            // The spec and the hostname are fetched once and reused for every file.
            ISpecification<IStudioProjectFile> spec = CreateCheckoutReadySpec();

            // This is a hard cast: the context's pending changes service must be an
            // APendingChangesService, or an InvalidCastException is thrown.
            APendingChangesService svc = (APendingChangesService)this.projectContext.PendingChangesService;
            string hostname = GetHostname();

            // Files are checked in order, and the first failure stops the loop, so later files are
            // not examined.
            foreach (var projectFile in projectFiles)
            {
                if (!spec.IsSpecifiedBy(projectFile))
                {
                    throw new InvalidOperationException(
                        string.Format(Properties.Resources.ErrStrXIsNotAvailableForCheckout, projectFile.Name));
                }

                // The cache path is built from the displayed hostname, the project's PublicID and
                // the file's path. A conflict found there aborts the checkout.
                StudioPathString cacheFolder = new StudioPathString(hostname, this.projectContext.PublicID, projectFile.Path);

                if (svc.CacheConflictDetector(cacheFolder.ToString()))
                {
                    throw new InvalidOperationException(Properties.Resources.StrCheckoutConflict);
                }
            }
        }
	
        /// <summary>
        /// Virtual, like the spec factory below, so a subclass can supply the value.
        /// </summary>
        public virtual string GetHostname()
        {
            return StudioContainer.Instance.ResolveHostnameProvider().DisplayHostname;
        }

        public virtual ISpecification<IStudioProjectFile> CreateCheckoutReadySpec()
        {
            return new ProjectFileCheckoutReadySpecification(this.projectContext);
        }

        public virtual void PromptToSave()
        {
            this.ProjectDialogPromptAgent.PromptToSave(this.projectFiles);
        }
        
        public virtual void ThrowIfPromptToSaveCanceled()
        {
            this.ProjectDialogPromptAgent.ThrowIfPromptToSaveCanceled();
        }
        
        public void Execute()
        {
            // All files are validated before the save prompt, so an unready file never causes a
            // prompt.
            this.ThrowIfNotReady();

            this.PromptToSave();
            this.ThrowIfPromptToSaveCanceled();

            this.PerformCheckout();
        }
    }
}
