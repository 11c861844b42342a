using DradeZa.DocComponents;
using DradeZa.DocumentManagementSystems;
using Mirilix.Windows.DocComponents;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Workflows;
using Mirilix.Windows.Tabs.Studio.Workflows.Abstractions;
using DradeZa.Dependencies.DocComponents;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DocComponents;

namespace Mirilix.Windows.Tabs.Studio
{
    using IWorkflow = Mirilix.Windows.Tabs.Studio.Workflows.IWorkflow;
    /// <summary>
    /// A managed document backed by a studio project file; its DocumentState decides the local
    /// path, whether it can be edited and which check-out operations apply.
    /// </summary>
    public class DMSStudioProjectDocument : ADMSDocument
    {
        #region Static Methods

        /// <summary>
        /// Creates a <see cref="DMSStudioProjectDocument"/> for the <see cref="ProjectFile"/> in the given document state.
        /// A readonly project copy is treated as checked in, otherwise the checked out state is taken from the
        /// <see cref="ProjectFile"/> state.
        /// </summary>
        /// <param name="pProjectFile">The project file.</param>
        /// <param name="documentState">The state of the document.</param>
        /// <returns></returns>
        public static DMSStudioProjectDocument FromProjectFile(IProjectFile pProjectFile, AStudioProjectDocComponent.DocType documentState)
        {
            // The readonly project copy is always reported as checked in, whatever the file's
            // state on the server, so it never shows as checked out.
            if (documentState == AStudioProjectDocComponent.DocType.MarkupProjectCopyReadonly)
            {
                return new DMSStudioProjectDocument(pProjectFile, DMSProxy.DMSProxyStudio, ADMSCheckoutState.None, documentState, false);
            }

            // Any other state takes its checked-out flag from the project file state, with
            // InSession counted as checked out to another user.
            var state = pProjectFile.GetADMSState();
            return new DMSStudioProjectDocument(pProjectFile, DMSProxy.DMSProxyStudio, state, documentState, false);
        }

        /// <summary>
        /// Creates a instance of the <see cref="DMSStudioProjectDocument"/>
        /// </summary>
        /// <param name="pProjectFile">the project file for this revision</param>
        /// <param name="pLocalPath">The local path to the file on disk.</param>
        /// <param name="pRevision">the revision number</param>
        /// <returns></returns>
        public static DMSStudioProjectDocument CreateRevision(IProjectFile pProjectFile, string pLocalPath, int pRevision)
        {
            // A revision document is always checked in and gets its local path from the caller,
            // not from the active project.
            return new DMSStudioProjectDocument(pProjectFile, DMSProxy.DMSProxyStudio, pLocalPath, pRevision);
        }

        #endregion

        /// <summary>
        /// The revision if documentstate == revision
        /// </summary>
        private readonly int m_nRevision;

        /// <summary>
        /// The state of the document this can effect a lot of the logic below
        /// </summary>
        private AStudioProjectDocComponent.DocType documentState;

        /// <summary>
        /// The <see cref="IProjectFile"/> that backs this document
        /// </summary>
        private IProjectFile m_projectFile;

        /// <summary>
        /// When set, <see cref="Closed"/> skips the close logic, for example when the document was already closed manually.
        /// </summary>
        private bool m_bSkipClose;

        /// <summary>
        /// Private constructor for the revision
        /// </summary>
        /// <param name="pProjectFile"></param>
        /// <param name="pDMS"></param>
        /// <param name="pLocalPath"></param>
        /// <param name="pRevision"></param>
        DMSStudioProjectDocument(IProjectFile pProjectFile, ADMS pDMS, string pLocalPath, int pRevision)
            : base(pDMS, ADMSCheckoutState.None, pLocalPath, false)
        {
            // Sets the state to Revision, which makes RefreshCheckedOutFlag, Closed and the
            // check-out operations return early for this document.
            ProjectFile = pProjectFile;
            DocumentState = AStudioProjectDocComponent.DocType.RevisionCopy;
            m_nRevision = pRevision;
        }

        /// <summary>
        /// Private constructor that picks the local path from the document state
        /// </summary>
        /// <param name="pProjectFile">The Project File</param>
        /// <param name="pDMS"></param>
        /// <param name="pCheckedOutState"></param>
        /// <param name="pDocumentState"></param>
        /// <param name="pNewDocument"></param>
        DMSStudioProjectDocument(IProjectFile pProjectFile, ADMS pDMS, ADMSCheckoutState pCheckedOutState, AStudioProjectDocComponent.DocType pDocumentState, bool pNewDocument)
            : base(pDMS, pCheckedOutState, null, pNewDocument)
        {
            ProjectFile = pProjectFile;
            DocumentState = pDocumentState;

            // Both markup copies and the base working copy open the working copy path, while the
            // readonly and base project copies open the project copy path. Any other state leaves
            // the local path null.
            switch (DocumentState)
            {
                case AStudioProjectDocComponent.DocType.MarkupWorkingCopy:
                    m_sLocalPath = StudioManager.Client.ActiveProject.GetWorkingCopyPathFor(pProjectFile);
                    break;
                case AStudioProjectDocComponent.DocType.MarkupProjectCopy:
                    m_sLocalPath = StudioManager.Client.ActiveProject.GetWorkingCopyPathFor(pProjectFile);
                    break;
                case AStudioProjectDocComponent.DocType.MarkupProjectCopyReadonly:
                    m_sLocalPath = StudioManager.Client.ActiveProject.GetProjectCopyPathFor(pProjectFile);
                    break;
                case AStudioProjectDocComponent.DocType.BaseWorkingCopy:
                    m_sLocalPath = StudioManager.Client.ActiveProject.GetWorkingCopyPathFor(pProjectFile);
                    break;
                case AStudioProjectDocComponent.DocType.BaseProjectCopy:
                    m_sLocalPath = StudioManager.Client.ActiveProject.GetProjectCopyPathFor(pProjectFile);
                    break;
            }
        }

        /// <summary>
        /// The revision number when this document is a revision
        /// </summary>
        public int Revision { get { return m_nRevision; } }

        /// <summary>
        /// Details of the file included it's state this most likely duplicates some of the ADMSCheckState...
        /// </summary>
        public AStudioProjectDocComponent.DocType DocumentState
        {
            get { return documentState; }
            set { documentState = value; }
        }

        /// <summary>
        /// Determines if this document is the readonly project copy.
        /// </summary>
        public bool IsProjectCopy
        {
            // Only MarkupProjectCopyReadonly counts as the project copy; BaseProjectCopy does not.
            get { return DocumentState == AStudioProjectDocComponent.DocType.MarkupProjectCopyReadonly; }
        }

        public IProjectFile ProjectFile
        {
            get { return m_projectFile; }
            private set { m_projectFile = value; }
        }

        /// <summary>
        /// When set, <see cref="Closed"/> returns without running the close logic.
        /// </summary>
        public bool SkipClose
        {
            get { return m_bSkipClose; }
            set { m_bSkipClose = value; }
        }

        #region ADMSDocument Overrides

        /// <summary>
        /// Adds nothing to the base result.
        /// </summary>
        public override bool CanSaveAs
        {
            get
            {
                var bCanSaveAs = base.CanSaveAs;

                return bCanSaveAs;
            }
        }

        public override bool CanEdit
        {
            get
            {
                // Only the two working copy states and MarkupProjectCopy can be edited; the
                // readonly copy, the base project copy and revisions cannot.
                switch (DocumentState)
                {
                    case AStudioProjectDocComponent.DocType.MarkupWorkingCopy:
                        return true;
                    case AStudioProjectDocComponent.DocType.BaseWorkingCopy:
                        return true;
                    case AStudioProjectDocComponent.DocType.MarkupProjectCopy:
                        return true;
                    default:
                        return false;
                }
            }
        }

        protected override void RefreshCheckedOutFlag()
        {
            // A revision has a fixed checked-in state and is never refreshed from the server.
            if (DocumentState == AStudioProjectDocComponent.DocType.RevisionCopy)
            {
                return;
            }

            //anyway it's a project file and is readonly then no sense trying to open the file; it's readonly!
            if (IsProjectCopy)
            {
                return;
            }

            // Any other ProjectFile.State leaves the checked-out state unchanged, but the document
            // state below is still recomputed.
            switch (ProjectFile.State)
            {
                case ProjectFileState.Available:
                    SetCheckedOutState(ADMSCheckoutState.None);
                    break;
                case ProjectFileState.CheckedOutByMe:
                    SetCheckedOutState(ADMSCheckoutState.ToMe);
                    break;
                case ProjectFileState.CheckedOut:
                case ProjectFileState.InSession:
                    SetCheckedOutState(ADMSCheckoutState.NotMe);
                    break;
            }

            // The document state is replaced with the working copy state that an open transition
            // would target, so a refresh can move the document between document states.
            var transition = new OpenFileTransition(StudioManager.Client.ActiveProject, ProjectFile);
            DocumentState = transition.TargetWorkingCopyState;
        }

        protected override ADMSCheckoutState CachedCheckedOutState
        {
            get
            {
                //anyway we are a project copy don't show this as checked out.
                if (IsProjectCopy)
                {
                    return ADMSCheckoutState.None;
                }

                return base.CachedCheckedOutState;

            }
            set
            {
                //anyway we are a project copy don't show this as checked out.
                if (IsProjectCopy)
                {
                    base.CachedCheckedOutState = ADMSCheckoutState.None;
                    return;
                }

                base.CachedCheckedOutState = value;
            }
        }

        public override bool Closed()
        {
            //this is a scenario we don't care about
            if (DocumentState == AStudioProjectDocComponent.DocType.RevisionCopy)
            {
                return false;
            }

            // we skip closed if the file was closed manually
            if (SkipClose)
            {
                return true;
            }

            try
            {
                // While the client is logging in or offline, the project file is not closed and
                // false is returned; every other mode reaches Close.
                switch (StudioManager.Client.Mode)
                {
                    case StudioClientMode.LoggingInMode:
                    case StudioClientMode.OfflineMode:
                        return false;
                }

                StudioManager.Client.ActiveProject.Close(ProjectFile, Document);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public override bool CheckOut()
        {
            //this is a scenario we don't care about
            switch (DocumentState)
            {
                case AStudioProjectDocComponent.DocType.MarkupProjectCopyReadonly:
                case AStudioProjectDocComponent.DocType.RevisionCopy:
                    return false;
                default:
                    break;

            }

            return DMSBridgeStudio.Instance.CheckOut(ProjectFile);
        }

        public override bool CheckIn(string pComments, int pProgressID)
        {
            //this is a scenario we don't care about
            switch (DocumentState)
            {
                case AStudioProjectDocComponent.DocType.MarkupProjectCopyReadonly:
                case AStudioProjectDocComponent.DocType.RevisionCopy:
                    return false;
                default:
                    break;
            }

            // The check-in is passed false and the comments; no progress is reported through
            // pProgressID.
            return DMSBridgeStudio.Instance.CheckIn(this.ProjectFile, false, pComments);
        }

        public override bool CheckInCommentDlg(int pProgressID)
        {
            switch (DocumentState)
            {
                case AStudioProjectDocComponent.DocType.MarkupProjectCopyReadonly:
                case AStudioProjectDocComponent.DocType.RevisionCopy:
                    return false;

                default:
                    break;
            }

            var studio = StudioManager.Client.ActiveProject;

            // With no active project the workflow cannot run, so this returns false.
            if (studio == null)
            {
                return false;
            }

            IWorkflow checkinWorkflow = new CheckinWorkflow(studio, ProjectFile);
            // The workflow runs inside SafeWorkflowContext, and success is judged afterwards from
            // the file state, not from Execute.
            checkinWorkflow = new SafeWorkflowContext(checkinWorkflow);
            checkinWorkflow.Execute();

            // Returns true once the file is no longer checked out by me, even if the workflow
            // changed it in some other way.
            return ProjectFile.State != ProjectFileState.CheckedOutByMe;
        }

        public override bool UndoCheckOut()
        {
            switch (DocumentState)
            {
                case AStudioProjectDocComponent.DocType.MarkupProjectCopyReadonly:
                case AStudioProjectDocComponent.DocType.RevisionCopy:
                    return false;
                default:
                    break;

            }

            return DMSBridgeStudio.Instance.UndoCheckOut(ProjectFile);
        }

        public override bool UpdateCheckOut(int pProgressID)
        {
            //this is a scenario we don't care about
            switch (DocumentState)
            {
                case AStudioProjectDocComponent.DocType.MarkupProjectCopyReadonly:
                case AStudioProjectDocComponent.DocType.RevisionCopy:
                    return false;
                default:
                    break;
            }

            // No progress is reported through pProgressID.
            return DMSBridgeStudio.Instance.UpdateCheckOut(ProjectFile, true, null);
        }

        public override bool FinalizeSaveAs(int pProgressID)
        {
            //this is a scenario we don't care about
            switch (DocumentState)
            {
                case AStudioProjectDocComponent.DocType.RevisionCopy:
                    return false;
                default:
                    break;
            }

            var path = StudioManager.Client.ActiveProject.GetProjectCopyPathFor(ProjectFile);
            // The project copy is marked read-only before the file is reopened, and only if it
            // exists on disk.
            if (System.IO.File.Exists(path))
            {
                System.IO.File.SetAttributes(path, System.IO.FileAttributes.ReadOnly);
            }

            StudioManager.Client.ActiveProject.Open(ProjectFile);

            // The file is reopened first so that the state refresh and the new DocumentState
            // reflect the file after the save.
            RefreshCheckedOutFlag();

            return true;
        }

        public override bool ReleaseCheckOut()
        {
            switch (DocumentState)
            {
                case AStudioProjectDocComponent.DocType.MarkupProjectCopyReadonly:
                case AStudioProjectDocComponent.DocType.RevisionCopy:
                    return false;

                default:
                    break;
            }

            var studio = StudioManager.Client.ActiveProject;

            if (studio == null)
            {
                return false;
            }

            // The workflow is passed false; as with check-in, the result comes from the file state
            // after it runs.
            IWorkflow undoWorkflow = new UndoCheckoutWorkflow(studio, ProjectFile, false);
            undoWorkflow = new SafeWorkflowContext(undoWorkflow);
            undoWorkflow.Execute();

            return ProjectFile.State != ProjectFileState.CheckedOutByMe;
        }

        public override void ShowProperties()
        {
            //this is a scenario we don't care about
            switch (DocumentState)
            {
                case AStudioProjectDocComponent.DocType.RevisionCopy:
                    return;
                default:
                    break;
            }

            IWorkflow propertiesWorkflow = new ShowPropertiesWorkflow(StudioManager.Client.ActiveProject, ProjectFile);
            propertiesWorkflow = new SafeWorkflowContext(propertiesWorkflow);
            propertiesWorkflow.Execute();
        }

        public override string RemoteFileName
        {
            get
            {
                // Always empty; the remote location is given only through the URI properties.
                return string.Empty;
            }
        }

        public override string RemoteFilePathSimple
        {
            get
            {
                // RemoteFilePathSimple and RemoteFilePath both return the same project URI.
                return StudioManager.Client.ActiveProject.GetURIFor(ProjectFile);
            }
        }

        public override string RemoteFilePath
        {
            get
            {
                return StudioManager.Client.ActiveProject.GetURIFor(ProjectFile);
            }
        }

        public override string LocalFileName
        {
            get
            {
                return m_sLocalPath;
            }
        }

        public override void ExploreFilePath()
        {
            var project = StudioManager.Client.ActiveProject;
            // Does nothing if the file has no parent folder in the project.
            var parentFolder = project.FindParentOf(ProjectFile.ID);

            if (parentFolder != null)
            {
                DMSBridgeStudio.Instance.ExploreFilePath(project.GetURIFor(parentFolder));
            }
        }

        public override bool EnableVersionHistory
        {
            get
            {
                return true;
            }
        }

        public override DMSHyperlinkMode HyperlinkGoToRMode
        {
            get { return DMSHyperlinkMode.StudioProject; }
        }

        #endregion

        /// <summary>
        /// Revisions are not excluded, so history can be shown for a revision document too.
        /// </summary>
        public override void ShowVersionHistory()
        {
            IWorkflow historyWorkflow = new ShowVersionHistoryWorkflow(StudioManager.Client.ActiveProject, ProjectFile);
            historyWorkflow = new SafeWorkflowContext(historyWorkflow);
            historyWorkflow.Execute();
        }

        /// <summary>
        /// Factory method to create the correct doc component, for revision in studio we create a doc revision component.
        /// </summary>
        /// <returns></returns>
        public override IDocComponentFactory CreateFactory()
        {
            // Revisions get their own component factory; every other state uses the standard
            // project file factory.
            if (DocumentState == AStudioProjectDocComponent.DocType.RevisionCopy)
            {
                return new StudioProjectFileDocRevisionComponentFactory();
            }
            else
            {
                return new StudioProjectFileDocComponentFactory();
            }
        }
    }
}
