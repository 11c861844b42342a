/*
 * Moves one project file into offline editing and then shows its working copy. EditOffline hands
 * the file to the project context. The TaskSpecificWork and AfterUpdateActiveDocument overrides
 * are not called in this class, so FileTransition decides when they run. TaskSpecificWork replaces
 * the local working copy with the project copy. AfterUpdateActiveDocument either reactivates a
 * document the transition already has for the working copy or loads the file anew, PDFs inside the
 * viewer and other types through Process.Start.
 */
namespace Mirilix.Windows.Tabs.Studio.Services
{
    using System.Diagnostics;

    using DradeZa;
    using DradeZa.DocComponents;
    using DradeZa.Documents;
    using DradeZa.DocumentManagementSystems;
    using Mirilix.Windows.Tabs.Studio.Models;
    using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
    using Mirilix.Windows.Tabs.Studio.Models.Transitions;
    using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
    using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

    public class ActiveEditOfflineFileTransition : FileTransition, IEditOfflineFileTransition
    {
        public ActiveEditOfflineFileTransition(IProjectContext pProjectContext)
            : base(pProjectContext)
        {
        }

        protected override ITransition CreateTransition(IProjectFile pProjectFile)
        {
            // Each call builds a new EditOfflineTransition over the shared project context, and
            // nothing is cached between calls.
            return new EditOfflineTransition(this.m_oProjectContext, pProjectFile);
        }

        protected override void TaskSpecificWork(IProjectFileToken pToken)
        {
            // The old working copy is deleted before the project copy is put in its place, so any
            // content it held is discarded.
            Marshal.DeleteWorkingCopy(pToken.ProjectFile);
            Marshal.ReplaceWorkingCopyWithProjectCopy(pToken.ProjectFile);
        }

        protected override void AfterUpdateActiveDocument(IProjectFileToken pToken)
        {
            ITransition transition = this.CreateTransition(pToken.ProjectFile);
            DMSStudioProjectDocument sourceDocument = transition.SourceWorkingCopy();

            // A non-null source means a document for this working copy already exists, so it is
            // only activated instead of being opened a second time.
            if (sourceDocument != null)
            {
                this.Load(sourceDocument);
            }
            else
            {
                this.Load(pToken);
            }
        }

        private void Load(IProjectFileToken pToken)
        {
            if (pToken.ProjectFile.IsPDF)
            {
                this.LoadPDF(pToken);
            }
            else
            {
                this.LoadNonPDF(pToken);
            }
        }

        private void LoadNonPDF(IProjectFileToken pToken)
        {
            string workingCopyPath = this.m_oProjectContext.GetWorkingCopyPathFor(pToken.ProjectFile);
            Process.Start(workingCopyPath);
        }

        private void LoadPDF(IProjectFileToken pToken)
        {
            DMSStudioProjectDocument document = DMSStudioProjectDocument.FromProjectFile(pToken.ProjectFile, AStudioProjectDocComponent.DocType.Temp);
            DocumentOpenResultEnu resultCode;

            string workingCopyPath = this.m_oProjectContext.GetWorkingCopyPathFor(pToken.ProjectFile);

            Document doc = Core.Documents.Open(
                    workingCopyPath, 
                    false, 
                    out resultCode, 
                    true, 
                    document);

            // When Open returns null, the context is not told the file is open and nothing is
            // activated.
            if (doc != null)
            {
                this.m_oProjectContext.Open(pToken.ProjectFile);
                RevuIntegration.ActivateDocument(doc);
            }
        }

        private void Load(DMSStudioProjectDocument pDocument)
        {
            RevuIntegration.ActivateDocument(pDocument);
        }

        public void EditOffline(IProjectFileToken pToken)
        {
            this.m_oProjectContext.EditOffline(pToken.ProjectFile);
        }
    }
}
