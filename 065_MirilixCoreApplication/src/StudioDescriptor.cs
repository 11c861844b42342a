/*
 * Carries the services and callbacks through which a host wires UI actions, dialogs, DMS access
 * and entitlement into the Studio view models. Nearly every member is a settable property for the
 * host to assign after construction. The constructor fills in a few defaults: no main-thread
 * invoker or refresh suspender, a document-context lookup that yields null, a DMS manager that
 * refuses its operations, no checkout on open, one concurrent project and a null entitlement
 * service. Members the constructor leaves alone, such as RefreshDocument or FileTransition, stay
 * null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Previewer;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Core.Application
{
    public class StudioDescriptor : IStudioDescriptor
    {
        public StudioDescriptor()
        {
            // Both start null, so a host that relies on main-thread dispatch or refresh suspension
            // must assign them.
            MainThreadInvoker = null;
            SuspendResumeRefresh = null;
            // Every document maps to no context until the host replaces this lookup.
            GetDocumentContext = document => null;
            // The default recognises no path as DMS, and opening or checking out throws
            // NotSupportedException.
            DMSManager = new DummyDMSManager();


            // The old file is looked up by id before the replacement, so the pending change refers
            // to the existing entry. ReplaceFile is awaited first, so if it throws, no Modified
            // pending change is created or added.
            CreatePendingChange = async (id, pNewFilePath, projectVM) =>
            {
                var pOldFile = projectVM.Project.FileRepository.GetById(id);
                await projectVM.ReplaceFile(pOldFile, pNewFilePath);
                PendingChangeItem pendingChange = projectVM.Project.CreatePendingChangeItem(pOldFile, PendingChangeState.Modified);
                projectVM.Project.PendingChanges.AddOrUpdate(pendingChange);
            };
            // Files are not checked out on open unless the host supplies another predicate.
            CheckoutOnOpen = () => false;
            // Allows one project at a time by default; hosts may raise it.
            ConcurrentProjectLimit = 1;
            EntitlementService = new NullEntitlementService();
        }

        #region Properties

        public string UserAgent { get; set; }
        public IStudioBehaviors StudioBehaviors { get; set; }
        public IStudioDialogService DialogService { get; set; }
        public Documents Documents { get; set; }
        public IBatchAnnotationManager BatchAnnotationManager { get; set; }
        public Action<Document> RefreshDocument { get; set; }
        public Action<Annotation> RefreshMarkupIcons { get; set; }
        public Action<Document> ActivateDocument { get; set; }

        public Action<Document, string, bool> GotoPagePosition { get; set; }
        public Action InvalidateDocumentCanvas { get; set; }

        public Action<string> LaunchWebTab { get; set; }

        public Action LaunchStudioTutorial { get; set; }

        public ServerProvider ServerProvider { get; set; }

        public Action PumpMessageLoop { get; set; }

        public Action SetDefaultInteraction { get; set; }

        public Func<Document, IDocumentContextCore> GetDocumentContext { get; set; }

        /// <summary>
        ///     Selects the colors markups associated with the given Markup Catalog ID
        /// </summary>
        public Action<string> SelectMarkups { get; set; }

        /// <summary>
        ///     Removes selection from the given list of markups
        /// </summary>
        public Action<List<AnnotationMarkup>> DeselectMarkups { get; set; }

        /// <summary>
        ///     Applies colors to the existing markups associated with the given Markup Catalog ID
        /// </summary>
        public Action<string> FilterMarkups { get; set; }

        public IDMSManager DMSManager { get; set; }


        public IPdfPreviewer PdfPreviewer { get; set; }

        public bool ShowSessionsEnabled { get; set; }

        /// <summary>
        /// Set to 1 by the constructor.
        /// </summary>
        public int ConcurrentProjectLimit { get; set; }

        public Action<IDocumentContextCore, Annotation3D, string, bool> Apply3DPosition { get; set; }
        public Action<IDocumentContextCore, Annotation3D, bool> Set3DShowMarkups { get; set; }

        /// <summary>
        ///     Replaces the given project file with a new file and records it as a modified pending change.
        /// </summary>
        public Func<StudioProjectItemId, string, StudioProjectViewModel, Task> CreatePendingChange { get; set; }

        public Func<FileTransitionArgs, bool> FileTransition { get; set; }

        public Action CloseSetAndSetDocuments { get; set; }

        public Func<bool> CheckoutOnOpen { get; set; }

        public Func<Document, IProjectFileNode> CheckIfRevisionDocument { get; set; }
        public Action<IProjectFileNode> DoBeforeCheckin { get; set; }
        public Action<IProjectFileNode> DoBeforeRestoringVersion { get; set; }

        public Action<StudioProjectViewModel> OpenProjectDashboard { get; set; }

        public Action<StudioProjectViewModel> CloseProjectDashboard { get; set; }

        /// <summary>
        /// for displaying a dialog that you can press Refresh when a file was checked out.
        /// </summary>
        public Action<StudioProjectViewModel> HookDMSFileUpdated { get; set; }

        public Action<string> CopyToClipboard { get; set; }

        public IMainThreadInvoker MainThreadInvoker { get; set; }

        public IEntitlementService EntitlementService { get; set; }

        public ISuspendResumeRefresh SuspendResumeRefresh { get; set; }

        #endregion

        /// <summary>
        /// Reports that no path is a DMS path and throws NotSupportedException from every other
        /// member.
        /// </summary>
        private class DummyDMSManager : IDMSManager
        {
            /// <summary>
            /// The throw means pOpenResult is never assigned, which C# accepts because the method
            /// cannot return normally.
            /// </summary>
            public Document Open(string pFilePath, bool pHyperlink, bool pCheckDMSFile, 
                out Documents.DocumentOpenResultEnu pOpenResult, 
                Documents pOverrideDocuments = null, 
                bool pOpenOverridePrompt = false, 
                bool pReuseCoreDocuments = true, 
                bool pActivateDocument = true, 
                CancellationToken pCancellationToken = new CancellationToken()) 
            {
                throw new NotSupportedException();
            }

            public IDocumentSource CheckOutToSession(string pDMSFilePath)
            {
                throw new NotSupportedException();
            }

            public bool IsADMS(string pFilePath)
            {
                // The only member here that returns normally; it answers false for any path, empty
                // or not.
                return false;
            }

            public bool CheckOut(string pDMSFilePath, out string pLocalFilePath)
            {
                // The out parameter pLocalFilePath is likewise never set because the method always
                // throws.
                throw new NotSupportedException();
            }
        }
    }
}
