/*
 * Moves a project file's open documents to new local files after a state change, as a template
 * method whose subclasses supply the transition and optional hooks. UpdateActiveDocument runs
 * BeforeUpdateActiveDocument, builds a transition, fetches the open project-copy and working-copy
 * documents, and puts whichever is the active document first. On the UI thread it resets the
 * interaction, releases both local files and runs TaskSpecificWork. In a finally block it then
 * repoints each document to its new path and state, and AfterUpdateActiveDocument runs last. The
 * marshalling and Revu integration services are created lazily unless injected first.
 */
using System;
using Mirilix;
using DradeZa;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DocComponents;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using Redline = Mirilix.Framework.Redline;
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    using ITransition = Mirilix.Windows.Tabs.Studio.Projects.FileTransitions.ITransition;
    using DMSStudioProjectDocument = Mirilix.Windows.Tabs.Studio.Projects.DMS.DMSStudioProjectDocument;

    public abstract class FileTransition : IFileTransition, Projects.FileTransitions.IFileTransition
    {
        protected readonly IProjectContext m_oProjectContext;

        protected readonly IStudioLogger m_oLogger;

        private IRevuIntegrationService m_oRevuIntegration = null;
        private IProjectFileMarshallingService m_oMarshalling = null;

        #region Constructors

        /// <summary>
        /// The project context is what the default marshalling service and subclasses' transitions
        /// are built on.
        /// </summary>
        protected FileTransition(IProjectContext projectContext)
        {
            m_oProjectContext = projectContext;
        }

        /// <summary>
        /// The transitions the studio manager runs over the file nodes of the project tree, with
        /// the logger of their subsystem.
        /// </summary>
        protected FileTransition(IStudioLogger pLogger)
        {
            m_oLogger = pLogger;
        }

        #endregion

        protected virtual void TaskSpecificWork(IProjectFileToken pToken) {}
        protected abstract ITransition CreateTransition(IProjectFileNode pProjectFile);

        protected virtual void BeforeUpdateActiveDocument(IProjectFileToken pToken) {}
        protected virtual void AfterUpdateActiveDocument(IProjectFileToken pToken) {}

        /// <summary>
        /// Created on first read from the project context unless a service was injected before
        /// that.
        /// </summary>
        public IProjectFileMarshallingService Marshal
        {
            get
            {
                if (m_oMarshalling == null)
                {
                    m_oMarshalling = new ProjectFileMarshallingService(m_oProjectContext);
                }
                return m_oMarshalling;
            }
            set
            {
                // Injection is allowed once, with a non-null value, and only before the first
                // read; later or null assignments throw InvalidOperationException.
                if (value == null) throw new InvalidOperationException();
                if (m_oMarshalling != null) throw new InvalidOperationException();

                m_oMarshalling = value;
            }
        }

        public IRevuIntegrationService RevuIntegration
        {
            get
            {
                if (m_oRevuIntegration == null)
                {
                    m_oRevuIntegration = new RevuIntegrationService();
                }
                return m_oRevuIntegration;
            }
            set
            {
                // Same rule as Marshal: one non-null injection before the default
                // RevuIntegrationService is created.
                if (value == null) throw new InvalidOperationException();
                if (m_oRevuIntegration != null) throw new InvalidOperationException();

                m_oRevuIntegration = value;
            }
        }

        /// <summary>
        /// The transition is built once here to fetch the two source documents;
        /// UpdateTransitionedDocument builds a fresh one per document afterwards.
        /// </summary>
        public void UpdateActiveDocument(IProjectFileToken pToken)
        {
            this.BeforeUpdateActiveDocument(pToken);

            ITransition transition = this.CreateTransition(pToken.ProjectFile);

            // Get source documents
            DMSStudioProjectDocument copyDocument = transition.SourceProjectCopy();
            DMSStudioProjectDocument offlineDocument = transition.SourceWorkingCopy();

            // ensure active doc is first
            DMSStudioProjectDocument firstSource = null;
            DMSStudioProjectDocument secondSource = null;

            // Only the project copy is compared with the active document; when it is not active,
            // the working copy goes first even if it is null.
            if (copyDocument != null && copyDocument.Document == GetActiveDocument())
            {
                firstSource = copyDocument;
                secondSource = offlineDocument;
            }
            else
            {
                firstSource = offlineDocument;
                secondSource = copyDocument;
            }

            // Run on the UI thread
            Revu.Application.Invoke(new Action(() =>
            {
                // The finally block makes both documents get their new paths even when resetting,
                // releasing or the task-specific work throws.
                try
                {
                    this.ResetInteractionIfLoaded(firstSource, secondSource);
                    this.ReleaseLocalFiles(firstSource, secondSource);

                    // tab specific work
                    TaskSpecificWork(pToken);
                }
                finally
                {
                    // perform document/source updates
                    this.UpdateTransitionedDocument(firstSource, firstSource == offlineDocument);
                    // The flag is true for whichever argument is the working-copy document, so
                    // that one gets the working-copy path and state and the other gets the
                    // project-copy ones.
                    this.UpdateTransitionedDocument(secondSource, secondSource == offlineDocument);
                }
            }));

            // ran after blocking UI updates have completed
            this.AfterUpdateActiveDocument(pToken);
        }

        /// <summary>
        /// Called with the documents in active-first order, not working copy then project copy as
        /// the parameter names say; the check treats both the same, so the order does not matter.
        /// </summary>
        private void ResetInteractionIfLoaded(DMSStudioProjectDocument offlineDocument, DMSStudioProjectDocument copyDocument)
        {
            bool workingCopyOpened = offlineDocument != null && DradeZa.Document.IsLoaded( offlineDocument.Document);
            bool conflictingOpened = copyDocument != null && DradeZa.Document.IsLoaded(copyDocument.Document);

            if (workingCopyOpened || conflictingOpened)
            {
                Redline.Core.InputManager.SetDefaultInteraction(false);
            }
        }

        /// <summary>
        /// Re-enters itself on the UI thread when called from another thread, then releases the
        /// first document before the second, skipping nulls.
        /// </summary>
        private void ReleaseLocalFiles(DMSStudioProjectDocument firstDoc, DMSStudioProjectDocument secondDoc)
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action<DMSStudioProjectDocument, DMSStudioProjectDocument>(ReleaseLocalFiles), new object[] {firstDoc, secondDoc});
            }
            else
            {
                if (firstDoc != null)
                {
                    firstDoc.ReleaseLocalFile();
                }
                if (secondDoc != null)
                {
                    secondDoc.ReleaseLocalFile();
                }
            }
        }

        /// <summary>
        /// Called from UpdateActiveDocument before any UI-thread dispatch, so it may re-invoke
        /// itself there and cast the returned object back to Document.
        /// </summary>
        private Document GetActiveDocument()
        {
            // Get active document from the UI thread
            if (Revu.Application.InvokeRequired)
            {
                return (Document)Revu.Application.Invoke(new Func<Document>(GetActiveDocument));
            }
            else
            {
                return Redline.Core.ActiveDocument;
            }
        }

        private void CloseDocument(DMSStudioProjectDocument doc)
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action<DMSStudioProjectDocument>(CloseDocument), new object[] {doc});
            }
            else
            {
                Revu.Application.CloseDocument(doc.Document, true);
            }
        }

        /// <summary>
        /// Repoints one document to the file named by its transition, or closes it through
        /// RevuIntegration when any step fails; the error is not rethrown.
        /// </summary>
        private void UpdateTransitionedDocument(DMSStudioProjectDocument source, bool workingCopy)
        {
            // nothing to do
            if (source == null)
            {
                // Returning here skips the finally below, so SetDefaultInteraction runs once for
                // each non-null document.
                return;
            }

            try
            {
                ITransition transitioner = this.CreateTransition(source.ProjectFile);

                string path;
                if (workingCopy)
                {
                    path = transitioner.TargetWorkingCopyPath;
                }
                else
                {
                    path = transitioner.TargetProjectCopyPath;
                }
                // The path is read before the state is changed, and the local file gets the state
                // that StateMapper derives from the project file.
                source.UpdateLocalFile(path, new StateMapper().GetADMSState(source.ProjectFile));

                if (workingCopy)
                {
                    source.DocumentState = transitioner.TargetWorkingCopyState;
                }
                else
                {
                    source.DocumentState = transitioner.TargetProjectCopyState;
                }

                // The flags are refreshed only after the new file and state are set, so they
                // reflect the updated document.
                this.RevuIntegration.RefreshCheckedOutFlag(source);
                this.RevuIntegration.RefreshDMSStatus(source);
            }
            catch
            {
                // A document that could not be moved is closed, so it does not stay open on its
                // old file.
                this.RevuIntegration.CloseDMSDocument(source);
            }
            finally
            {
                // Restores the default interaction that ResetInteractionIfLoaded turned off,
                // whether or not the update succeeded.
                this.RevuIntegration.SetDefaultInteraction();
            }
        }
    }
}
