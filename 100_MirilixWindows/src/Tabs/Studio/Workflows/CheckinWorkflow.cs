/*
 * Checks in a single project file. It verifies the file can be checked in, optionally asks the
 * user for a comment and a major/minor choice, auto-saves the file's open dirty document if there
 * is one, and then runs the check-in inside a progress dialog. Execute drives these steps in
 * order, and most steps are virtual so a subclass can replace them. The comment dialog sets
 * Comment, IsMajor and commentCanceled, and ThrowIfCanceledComment and PerformCheckin read them
 * later. The document, the Revu integration and the prompt agent are created or looked up lazily
 * on first read, or injected once beforehand through their setters.
 */
using System;
using System.Collections.Generic;

using Mirilix;
using DradeZa;
using Mirilix.Windows;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Views;

using Mirilix.Framework.DocComponents;

using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Utilities;
using IRevuIntegrationService = Mirilix.Windows.Tabs.Studio.Services.Abstractions.IRevuIntegrationService;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    using ProjectContext = Mirilix.Windows.Tabs.Studio.Models.ProjectContext;
    using IStudioProjectFile = Mirilix.Studio.Client.IStudioProjectFile;
    using StudioClientUtil = Mirilix.Studio.Client.SDK.ServerConfigurationManager;
    using static Mirilix.Framework.Redline;
    using Redline = Mirilix.Framework.Redline;
    using ProjectDialogPromptService = Mirilix.Windows.Tabs.Studio.Projects.Services.ProjectDialogPromptService;
    internal class CheckinWorkflow : ICheckinWorkflow
    {
        private readonly IProjectContext projectContext;
        private readonly IStudioProjectFile projectFile;
        private readonly string defaultComment;
        /// <summary>
        /// Null when the caller gave no major flag. Only a true value forces a major check-in (see
        /// PerformCheckin).
        /// </summary>
        private readonly bool? isMajorOverride;
        /// <summary>
        /// Set by PromptForComment when the user closes the comment dialog without OK. It is read
        /// only while prompting is enabled.
        /// </summary>
        private bool commentCanceled;
        /// <summary>
        /// Cached dirty open document, either filled by the Document getter or set once by a
        /// caller.
        /// </summary>
        private Document document;
        private IRevuIntegrationService revuIntegration;
        private IProjectDialogPromptService projectDialogPromptAgent;
        
        public CheckinWorkflow(
            IProjectContext pProjectContext, 
            IStudioProjectFile pProjectFile, 
            bool pEnablePromptForComment = true,
            string pDefaultComment = null,
            bool? pIsMajor = default(bool?))
        {
            if (pProjectContext == null)
                throw new ArgumentNullException("pProjectContext");

            if (pProjectFile == null)
                throw new ArgumentNullException("pProjectFile");
            
            projectContext = pProjectContext;
            projectFile = pProjectFile;
            this.defaultComment = pDefaultComment; 
            this.isMajorOverride = pIsMajor;

            // When false, PromptForComment and ThrowIfCanceledComment do nothing, so the check-in
            // comment comes from pDefaultComment.
            this.EnablePromptForComment = pEnablePromptForComment;
        }

        public Document Document
        {
            get
            {
                // Only a dirty document is cached. When none is found the field stays null, and
                // every later read searches the open documents again.
                if (document == null)
                {
                    // Searches MashupMarkupDoc, then FormFieldDoc, then ScriptDoc, and stops at
                    // the first open container found. That container decides the result: if it
                    // exists but its document is not dirty, later types are not tried and null is
                    // returned. The as-cast result is dereferenced directly, so projectContext
                    // must be the Models ProjectContext type.
                    var docContainer =
                        (this.projectContext as ProjectContext).GetOpenDocumentFor(
                            this.projectFile, 
                            AStudioProjectDocComponent.DocType.MashupMarkupDoc);

                    if (docContainer == null)
                    {
                        docContainer =
                            (this.projectContext as ProjectContext).GetOpenDocumentFor(
                                this.projectFile,
                                AStudioProjectDocComponent.DocType.FormFieldDoc);
                    }

                    if (docContainer == null)
                    {
                        docContainer =
                            (this.projectContext as ProjectContext).GetOpenDocumentFor(
                                this.projectFile,
                                AStudioProjectDocComponent.DocType.ScriptDoc);
                    }

                    if (
                        docContainer != null &&
                        docContainer.Document != null && 
                        docContainer.Document.IsDirty)
                    {
                        document = docContainer.Document;
                    }
                }

                return document;
            }

            set
            {
                // Injection is allowed once, before a dirty document has been cached. A second
                // set, or a set after the getter cached a document, throws.
                if (value == null)
                    throw new ArgumentNullException();

                if (this.document != null)
                    throw new InvalidOperationException();

                this.document = value;
            }
        }

        public IRevuIntegrationService RevuIntegration
        {
            get
            {
                // Created on first read, so a replacement must be set before AutoSave or any other
                // read of this property.
                if (revuIntegration == null)
                    revuIntegration = new RevuIntegrationService();

                return revuIntegration;
            }

            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                if (this.revuIntegration != null)
                    throw new InvalidOperationException(); 

                this.revuIntegration = value;                     
            }
        }

        public IProjectDialogPromptService ProjectDialogPromptAgent
        {
            get
            {
                if (projectDialogPromptAgent == null)
                    projectDialogPromptAgent = new ProjectDialogPromptService(this.projectContext);

                return projectDialogPromptAgent;
            }

            set
            {
                // Same once-only rule as RevuIntegration: a read before the set creates the
                // default agent and makes a later set throw.
                if (value == null)
                    throw new InvalidOperationException();

                if (projectDialogPromptAgent != null)
                    throw new InvalidOperationException();

                projectDialogPromptAgent = value;
            }
        }

        public virtual string Comment { get; private set; }
        
        /// <summary>
        /// Set from the dialog and combined with isMajorOverride in PerformCheckin.
        /// </summary>
        public virtual bool IsMajor { get; set; }
        
        public virtual bool EnablePromptForComment { get; private set; }
        
        /// <summary>
        /// The checks run in this order, and the first failure throws InvalidOperationException:
        /// missing working copy, conflict, offline (rogue) edit, then server support for check-in.
        /// The first three messages include the file's name.
        /// </summary>
        public virtual void ThrowIfNotReady()
        {
            IStudioProjectFileSystem fileSystem = projectContext.GetFileSystem();

            if (!fileSystem.IsWorkingCopyReady(projectFile))
            {
                throw new InvalidOperationException(
                    string.Format(Properties.Resources.ErrStrTheWorkingCopyForXDoesNotExist, projectFile.Name));
            }
            if (projectContext.HasConflictFor(projectFile))
            {
                throw new InvalidOperationException(
                    string.Format(Properties.Resources.ErrStrTheProjectFileXHasAConflict, projectFile.Name));
            }
            if (projectContext.HasRogueEdit(projectFile))
            {
                throw new InvalidOperationException(
                    string.Format(Properties.Resources.ErrStrTheProjectFileXHasAnOfflineEdit, projectFile.Name));
            }
            if (!projectContext.IsFeatureSupported(Feature.CheckIn))
            {
                throw new InvalidOperationException(Properties.Resources.ErrStrUnableToPerformCheckIn);
            }
        }
        
        public virtual void PromptToSave()
        {
            // Wraps the single file in a list because the prompt agent works on a collection of
            // files.
            this.ProjectDialogPromptAgent.PromptToSave(
                new List<IStudioProjectFile> { projectFile }
                );
        }

        public virtual void ThrowIfCanceledSave()
        {
            this.ProjectDialogPromptAgent.ThrowIfPromptToSaveCanceled();
        }

        public virtual void PromptForComment()
        {
            if (!EnablePromptForComment)
                return;

            // Any dialog result other than OK counts as canceled. ThrowIfCanceledComment later
            // turns that into OperationCanceledException.
            commentCanceled = !this.ShowCommentDialog();
        }

        public virtual bool ShowCommentDialog()
        {
            // When called off the UI thread, the method re-invokes itself through the invoker and
            // returns that call's result, so the dialog is built on the invoker's thread.
            var invoker = Revu.Application.GetInvoker();

            if (invoker.InvokeRequired)
            {
                return (bool)invoker.Invoke(new Func<bool>(this.ShowCommentDialog), new object[0]);
            }

            using (var dialog = new DialogCheckInProjectFile())
            {
                dialog.ProjectFilePath = projectContext.GetURIFor(projectFile);

                dialog.IsMajorMinorVisible = StudioClientUtil.MajorMinorVersionsEnabled;

                // The labels show the current major and minor numbers only when both parts were
                // found. If either part is null, both labels fall back to the plain resource text.
                var result = StudioFileVersionNumber.FindMajorAndMinorVersionNumbers(projectFile.VersionNumber);
                var version = result.Item1;
                var subVersion = result.Item2;

                if (version != null && subVersion != null)
                {
                    dialog.IsMajorText = string.Format(
                        "{0} ({1})",
                        Properties.Resources.StrMajor,
                        version);

                    dialog.IsMinorText = string.Format(
                        "{0} ({1})",
                        Properties.Resources.StrMinor,
                        subVersion);
                }
                else
                {
                    dialog.IsMajorText = Properties.Resources.StrMajor;
                    dialog.IsMinorText = Properties.Resources.StrMinor;
                }

                var dialogResult = dialog.ShowDialog(Redline.Core.DMSManager.ParentForm);

                // Comment and IsMajor are left untouched on cancel, so PerformCheckin would fall
                // back to defaultComment.
                if (dialogResult != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }

                this.Comment = dialog.Comment;
                this.IsMajor = dialog.IsMajor;
                return true;
            }
        }

        public virtual void ThrowIfCanceledComment()
        {
            // Returns early when prompting is off, since only the dialog sets the flag.
            if (!EnablePromptForComment)
                return;

            if (commentCanceled)
            {
                throw new OperationCanceledException();
            }
        }

        public virtual void PerformCheckin()
        {
            // Comment falls back to defaultComment when no dialog ran or it was canceled. Major is
            // true when isMajorOverride is true or the user picked major. For example, override
            // true with IsMajor false gives true, and override null or false with IsMajor true
            // also gives true. So the override can force major but cannot force minor.
            var model = new CheckInProjectFileModel(
                StudioManager.Client.ActiveProject,
                this.projectFile,
                this.Comment ?? defaultComment,
                (this.isMajorOverride ?? false) || this.IsMajor
                );

            using (var view = new ProgressTaskView(model))
            {
                // Shown with the configured delay; the view is disposed when the dialog closes.
                view.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }
        
        public virtual void AutoSave(IEnumerable<Document> documents)
        {
            // A false result from the Revu integration is treated like a user cancel.
            bool success = RevuIntegration.AutoSave(documents);

            if (!success)
            {
                throw new OperationCanceledException();
            }   
        }
        
        public void Execute()
        {
            // Readiness is checked before any prompt, so an unready file never shows the comment
            // dialog.
            this.ThrowIfNotReady();
            this.PromptForComment();

            this.ThrowIfCanceledComment();

            // When a dirty open document exists, it is auto-saved first; otherwise the default
            // input interaction is restored instead. A failed auto-save throws
            // OperationCanceledException before PerformCheckin runs. Each read of Document may
            // search the open documents again.
            if (this.Document != null)
            {
                this.AutoSave(
                    new List<Document> { this.Document }
                    );
            }
            else
            {
                this.SetDefaultInteraction();
            }

            this.PerformCheckin();
        }

        public virtual void SetDefaultInteraction()
        {
            // Skipped while the application core is closing.
            if (!Core.Closing)
            {
                Core.InputManager.SetDefaultInteraction();
            }
        }
    }
}
