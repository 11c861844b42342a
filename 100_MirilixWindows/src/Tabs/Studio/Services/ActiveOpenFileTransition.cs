using System.Diagnostics;
using System.IO;

using Mirilix.Framework;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.Specifications;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;
    using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    using IProjectFileNode = Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode;
    using ITransition = Mirilix.Windows.Tabs.Studio.Projects.FileTransitions.ITransition;
    using IStudioLogger = Mirilix.Core.Utilities.Studio.Log.IStudioLogger;
    using IWinDMSManager = Mirilix.Windows.DMS.IWinDMSManager;
    using DMSStudioProjectDocument = Mirilix.Windows.Tabs.Studio.Projects.DMS.DMSStudioProjectDocument;

    /// <summary>
    /// This object encapsulates the logic associated with all steps of an IProjectFile
    /// opening sequence.
    /// </summary>
    /// <CreationDate>5/17/2013</CreationDate>
    public class ActiveOpenFileTransition 
        : FileTransition
        , IOpenFileTransition
        , Projects.FileTransitions.IOpenFileTransition
    {
        /// <summary>
        /// Indicates that during the open process the specified project file
        /// should be checked out automatically.
        /// </summary>
        private readonly bool m_bCheckoutOnOpen;
        /// <summary>
        /// Indicates that the original version user associated with the 
        /// project file should be overriden and the most recent one should 
        /// be used instead.
        /// </summary>
        private readonly bool m_bForceRefresh;
        /// <summary>
        /// Indicates that the download check found that the working copy
        /// has to be replaced with the project copy.
        /// </summary>
        private bool m_bDownloadFailedOnCheck;
        #region Constructors
        /// <summary>
        /// Constructs an ActiveOpenFileTransition object to manage
        /// the specified project file.
        /// </summary>
        /// <param name="pProjectContext">the external context that we are interacting with
        /// to perform this file transition</param>
        /// <param name="pCheckoutOnOpen">specifies if the workflow should automatically check 
        /// out the given project file</param>
        /// <param name="pForceRefresh">If true then we will look up the most current version 
        /// of the project file independent of whether the version associated with the passed
        /// in project file is the latest or not.
        /// </param>
        /// <CreationDate>5/17/2013</CreationDate>
        public ActiveOpenFileTransition(IProjectContext pProjectContext,
                                        bool pCheckoutOnOpen,
                                        bool pForceRefresh)
            : base(pProjectContext)
        {
            // Both flags are fixed for the life of the object, so one instance handles a single
            // kind of open.
            m_bCheckoutOnOpen = pCheckoutOnOpen;
            m_bForceRefresh = pForceRefresh;
        }

        /// <summary>
        /// The same open into the given documents (null for the viewer's).
        /// </summary>
        public ActiveOpenFileTransition(IProjectContext pProjectContext,
                                        bool pCheckoutOnOpen,
                                        bool pForceRefresh,
                                        DradeZa.Documents pDocuments)
            : this(pProjectContext, pCheckoutOnOpen, pForceRefresh)
        {
            m_oDocuments = pDocuments;
        }

        private readonly IWinDMSManager m_oDMSManager;
        private readonly DradeZa.Documents m_oDocuments;
        private readonly bool m_bActivateDocument = true;

        /// <summary>
        /// The open the studio manager runs for a file node: the documents are the ones the file
        /// opens into (null for the viewer's), and an opened document is activated only when
        /// asked.
        /// </summary>
        public ActiveOpenFileTransition(bool pCheckoutOnOpen,
                                        bool pForceRefresh,
                                        IWinDMSManager pDMSManager,
                                        IStudioLogger pLogger,
                                        DradeZa.Documents pDocuments,
                                        bool pActivateDocument)
            : base(pLogger.GetSubsystemLogger("ActiveOpenFileTransition"))
        {
            m_bCheckoutOnOpen = pCheckoutOnOpen;
            m_bForceRefresh = pForceRefresh;
            m_oDMSManager = pDMSManager;
            m_oDocuments = pDocuments;
            m_bActivateDocument = pActivateDocument;
        }
        #endregion
        #region FileTransition overrides
        protected override ITransition CreateTransition(IProjectFileNode pProjectFile)
        {
            var transition = new Projects.FileTransitions.OpenFileTransition(pProjectFile);
            if (m_oDocuments != null)
            {
                transition.Documents = m_oDocuments;
            }
            return transition;
        }
        #endregion

        #region IOpenFileTransition
        /// <summary>
        /// checks to see if the project file was part of a pending change, if it
        /// was not then it proceeds to download it from the server if it needs to.
        /// </summary>
        /// <param name="pToken">The project file along with the extra data required
        /// to process a download for it.</param>
        /// <CreationDate>5/17/2013</CreationDate>
        public void DownloadIfNecessary(IProjectFileToken pToken)
        {
            ITransition oOpenTransition;
            bool bRequireDownload;

            // Unless a refresh is forced, a working copy that is already open returns early, with
            // no server update or download.
            if (!m_bForceRefresh)
            {
                oOpenTransition = CreateTransition(pToken.ProjectFile);
                
                var matchedWorkingCopy = oOpenTransition.SourceWorkingCopy();
                
                if (matchedWorkingCopy != null)
                {
                    return;
                }
            }

            bRequireDownload = false;

            m_oProjectContext.UpdateProjectFileInfo(pToken.ProjectFile);

            string strWkgFilePath = m_oProjectContext.GetWorkingCopyPathFor(pToken.ProjectFile);

            // When checked out by me, the working copy is rebuilt if there is no pending change or
            // its file is missing on disk.
            if (m_oProjectContext.FileFor(pToken.ProjectFile).State == ProjectFileState.CheckedOutByMe)
            {
                bRequireDownload = (!m_oProjectContext.HasPendingChange(pToken.ProjectFile)
                                        || !File.Exists(strWkgFilePath));
            }
            else if (m_oProjectContext.FileFor(pToken.ProjectFile).State == ProjectFileState.Available)
            {
                // When the file is available, a rebuild is needed only if it is about to be
                // checked out and has no pending change.
                bRequireDownload = m_bCheckoutOnOpen
                                        && !m_oProjectContext.HasPendingChange(pToken.ProjectFile);
            }

            ProjectFileDownloadSpecification projectFileDownloadSpecification 
                    = new ProjectFileDownloadSpecification(m_oProjectContext);

            // The download goes to the token's temp path; TaskSpecificWork later moves it into
            // place when UpdateRequired is set.
            if (projectFileDownloadSpecification.IsSpecifiedBy(pToken.ProjectFile))
            {
                m_oProjectContext.DownloadProjectFileTo(pToken.TempFilePath,
                                                      pToken.ProjectFile);
            }

            // This field carries the result of DownloadIfNecessary to TaskSpecificWork, so the two
            // must run in that order on the same instance.
            m_bDownloadFailedOnCheck = bRequireDownload;
        }
        #endregion

        protected override void TaskSpecificWork(IProjectFileToken pToken)
        {
            // The project copy is refreshed first, because the working copy below is rebuilt from
            // it.
            if (pToken.UpdateRequired)
            {
                Marshal.DeleteProjectCopy(pToken.ProjectFile);
                Marshal.ReplaceProjectCopyWithSpecifiedPath(pToken.ProjectFile, pToken.TempFilePath);
            }

            if (m_bDownloadFailedOnCheck)
            {
                Marshal.DeleteWorkingCopy(pToken.ProjectFile);
                Marshal.ReplaceWorkingCopyWithProjectCopy(pToken.ProjectFile);
            }
        }

        protected override void AfterUpdateActiveDocument(IProjectFileToken pToken)
        {
            // This method re-enters itself on the UI thread and waits there, because it opens
            // documents and activates them in the viewer.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new System.Action<IProjectFileToken>(AfterUpdateActiveDocument), pToken);
                return;
            }

            ITransition oOpenTransition = CreateTransition(pToken.ProjectFile);

            var matchedWorkingCopy = oOpenTransition.SourceWorkingCopy();

            // A working copy that is already open is only activated: no checkout and no second
            // open.
            if (matchedWorkingCopy != null)
            {
                AfterUpdateActiveDocumentForDmsDocumentWorkingCopy(pToken);
                return;
            }

            ProjectFileCheckoutReadySpecification oCheckoutReady
                = new ProjectFileCheckoutReadySpecification(m_oProjectContext);
            
            // Checkout takes place only when it was asked for and the file passes the
            // checkout-ready check, and it runs before the document is opened.
            if (m_bCheckoutOnOpen
                && oCheckoutReady.IsSpecifiedBy(m_oProjectContext.FileFor(pToken.ProjectFile)))
            {
                m_oProjectContext.CheckOut(pToken.ProjectFile, 
                                           pToken.GetCRC(m_oProjectContext));

            }

            if (pToken.ProjectFile.IsPDF)
            {
                AfterUpdateActiveDocumentForPdf(pToken);
            }
            else
            {
                AfterUpdateActiveDocumentForLegacyFormat(pToken);
            }
        }

        private void AfterUpdateActiveDocumentForDmsDocumentWorkingCopy(IProjectFileToken pToken)
        {
            ITransition oOpenTransition = CreateTransition(pToken.ProjectFile);
            
            var matchedWorkingCopy = oOpenTransition.SourceWorkingCopy();

            // SourceWorkingCopy is queried again here and is assumed not to be null, because the
            // caller just found it open.
            Mirilix.Framework.Redline.Core.ActivateDocument(matchedWorkingCopy.Document);
        }

        private void AfterUpdateActiveDocumentForPdf(IProjectFileToken pToken)
        {
            ITransition oOpenTransition = CreateTransition(pToken.ProjectFile);
            var dmsStudioProjectDocument = DMSStudioProjectDocument
                .FromProjectFile(pToken.ProjectFile, 
                                 oOpenTransition.TargetWorkingCopyState,
                                 Mirilix.Framework.Redline.Core.InputManager,
                                 m_oDMSManager);

            DradeZa.Documents.DocumentOpenResultEnu documentOpenResult;

            string strWkgFilePath = m_oProjectContext.GetActiveCopyPathFor(pToken.ProjectFile);
            
            var opened = (m_oDocuments ?? Mirilix.Framework.Redline.Core.Documents).Open(strWkgFilePath, false,
                                                                    out documentOpenResult,
                                                                    true,
                                                                    dmsStudioProjectDocument);
            
            // When Open returns null, the project context is not told about the open and nothing
            // is activated.
            if (opened != null)
            {
                m_oProjectContext.Open(pToken.ProjectFile);
                if (m_bActivateDocument)
                {
                    Mirilix.Framework.Redline.Core.ActivateDocument(opened, true);
                }
            }
        }

        private void AfterUpdateActiveDocumentForLegacyFormat(IProjectFileToken pToken)
        {
            m_oProjectContext.Open(pToken.ProjectFile);

            string strWkgFilePath = m_oProjectContext.GetActiveCopyPathFor(pToken.ProjectFile);

            // Formats other than PDF are handed to whatever program the shell associates with the
            // file's path.
            using (Process.Start(strWkgFilePath)) { }
        }
    }
}
