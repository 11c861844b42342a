/*
 * Opens the project copy of a file, refreshing it from a downloaded temp file when the token asks
 * for it. DownloadIfNecessary writes the file to the token's TempFilePath when the download
 * specification matches. TaskSpecificWork swaps that path in as the project copy only when
 * UpdateRequired is set. AfterUpdateActiveDocument moves itself onto the application thread and
 * reuses a document already open on the project copy. Otherwise it opens a PDF in Redline or hands
 * other files to Process.Start. One constructor takes a DMS manager and a logger and the other a
 * project context, and only the first sets _dmsManager.
 */
namespace Mirilix.Windows.Tabs.Studio.Services
{
    using System;
    using System.Diagnostics;

    using DradeZa;
    using Mirilix.Framework.DocComponents;
    using static DradeZa.Documents;
    using Mirilix.Framework.DMS;
    using Mirilix.Windows.Tabs.Studio.Models;
    using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
    using Mirilix.Windows.Tabs.Studio.Models.Transitions;
    using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
    using Mirilix.Windows.Tabs.Studio.Specifications;
    using Redline = Mirilix.Framework.Redline;
    using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    using IProjectFileNode = Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode;
    using ITransition = Mirilix.Windows.Tabs.Studio.Projects.FileTransitions.ITransition;
    using IStudioLogger = Mirilix.Core.Utilities.Studio.Log.IStudioLogger;
    using IWinDMSManager = Mirilix.Windows.DMS.IWinDMSManager;
    using Mirilix.Windows.Tabs.Studio.Projects.DMS;

    public class ActiveOpenProjectCopyFileTransition : FileTransition, IOpenProjectCopyFileTransition, Projects.FileTransitions.IOpenProjectCopyFileTransition
    {
        /// <summary>
        /// Passed into each PDF document component built in OpenPDFDocument, and assigned only by
        /// the logger constructor.
        /// </summary>
        private readonly IWinDMSManager _dmsManager;

        public ActiveOpenProjectCopyFileTransition(IWinDMSManager dmsManager, IStudioLogger pLogger)
            : base(pLogger.GetSubsystemLogger("ActiveOpenProjectCopyFileTransition"))
        {
            _dmsManager = dmsManager;
        }

        public ActiveOpenProjectCopyFileTransition(IProjectContext pProjectContext)
            : base(pProjectContext)
        {
        }

        protected override ITransition CreateTransition(IProjectFileNode pProjectFile)
        {
            return new Projects.FileTransitions.ProjectCopyTransition(pProjectFile);
        }

        protected override void TaskSpecificWork(IProjectFileToken pToken)
        {
            // Without UpdateRequired the existing project copy is kept as it is and TempFilePath
            // is not read.
            if (pToken.UpdateRequired)
            {
                this.Marshal.DeleteProjectCopy(pToken.ProjectFile);
                this.Marshal.ReplaceProjectCopyWithSpecifiedPath(pToken.ProjectFile, pToken.TempFilePath);
            }
        }

        protected override void AfterUpdateActiveDocument(IProjectFileToken pToken)
        {
            // When called off the application thread, the method re-dispatches itself through
            // Invoke with the same token and returns. The lookup and opening below therefore run
            // only where InvokeRequired is false.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action<IProjectFileToken>(this.AfterUpdateActiveDocument), pToken);
                return;
            }

            ITransition transition = this.CreateTransition(pToken.ProjectFile);
            DMSStudioProjectDocument sourceDocument = transition.SourceProjectCopy();

            if (sourceDocument != null)
            {
                Redline.Core.ActivateDocument(sourceDocument.Document);
                return;
            }

            // Reached only when no document exists yet for the project copy.
            if (pToken.ProjectFile.IsPDF)
            {
                this.OpenPDFDocument(pToken);
            }
            else
            {
                this.LoadNonPDF(pToken);
            }
        }

        public void OpenPDFDocument(IProjectFileToken pToken)
        {
            ITransition transition = this.CreateTransition(pToken.ProjectFile);
            // A fresh transition supplies the target project-copy state recorded on the new
            // document component.
            DMSStudioProjectDocument document = DMSStudioProjectDocument.FromProjectFile(pToken.ProjectFile, transition.TargetProjectCopyState, Redline.Core.InputManager, _dmsManager);
            DocumentOpenResultEnu resultCode;

            string projectCopyPath = this.m_oProjectContext.GetProjectCopyPathFor(pToken.ProjectFile);

            Document doc = Redline.Core.Documents.Open(
                    projectCopyPath, 
                    false, 
                    out resultCode, 
                    true, 
                    document);

            // On a null result the file is not marked open in the context and nothing is
            // activated.
            if (doc != null)
            {
                this.m_oProjectContext.Open(pToken.ProjectFile);
                Redline.Core.ActivateDocument(
                doc, 
                true);
            }
        }

        private void LoadNonPDF(IProjectFileToken pToken)
        {
            // Here the file is marked open before the process is started, rather than after a
            // successful open as on the PDF path.
            this.m_oProjectContext.Open(pToken.ProjectFile);

            string projectCopyPath = this.m_oProjectContext.GetProjectCopyPathFor(pToken.ProjectFile);
            // The using block only releases the Process object returned by Start and does not wait
            // for the started program.
            using (Process.Start(projectCopyPath)) { }
        }

        public void DownloadIfNecessary(IProjectFileToken pToken)
        {
            // The specification is checked against the context's file for this project file. When
            // it is not met, nothing is downloaded and TempFilePath is left untouched.
            var downloadRequiredSpecification = new ProjectCopyDownloadRequiredSpecification(this.m_oProjectContext);

            if (downloadRequiredSpecification.IsSpecifiedBy(this.m_oProjectContext.FileFor(pToken.ProjectFile)))
            {
                this.m_oProjectContext.DownloadProjectFileTo(pToken.TempFilePath, pToken.ProjectFile);
            }
        }
    }
}
