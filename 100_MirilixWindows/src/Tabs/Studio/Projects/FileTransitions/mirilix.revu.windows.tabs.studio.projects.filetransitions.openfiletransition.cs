using System;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.Services;

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Transition for opening a project file. It looks for a copy of the file that is already open,
    /// other than the project copy, and gives the path the working copy should open from.
    /// </summary>
    public class OpenFileTransition : Transition
    {
        private Documents documents;

        public OpenFileTransition(IProjectFileNode pProjectFile)
            : base(pProjectFile)
        {
        }

        public Documents Documents
        {
            get
            {
                // The first read fills the field from Redline.Core.Documents, so any setter call
                // after a read throws.
                if (documents is null)
                {
                    documents = Redline.Core.Documents;
                }

                return documents;
            }

            set
            {
                if (value is null)
                {
                    throw new ArgumentNullException();
                }

                // The collection can be set only once, and only before the first read.
                if (documents != null)
                {
                    throw new InvalidOperationException();
                }

                documents = value;
            }
        }

        public override DMSStudioProjectDocument.DocType TargetWorkingCopyState
            => new DocTypeCalculator().GetDocTypeFor(m_oProjectFile);

        /// <summary>
        /// Lookup order decides which copy wins when several are open: original, then working, then
        /// conflicted edit, then rogue edit. Returns null if none of these is open.
        /// </summary>
        public override DMSStudioProjectDocument SourceWorkingCopy()
        {
            var oWc = StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.OriginalCopy, Documents);

            if (oWc is null)
            {
                oWc = StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.WorkingCopy, Documents);
            }

            if (oWc is null)
            {
                oWc = StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.ConflictedEdit, Documents);
            }

            if (oWc is null)
            {
                oWc = StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.RogueEdit, Documents);
            }

            return oWc;
        }

        public override string TargetWorkingCopyPath
        {
            get
            {
                // A file checked out by me, or one listed in pending changes, opens from its
                // working copy. Any other file opens from the project copy. Each branch blocks
                // until the async path lookup finishes.
                if (m_oProjectFile.IsCheckedOutByMe)
                {
                    return m_oProjectFile.ProjectFile.GetWorkingCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();
                }

                if (((IProjectItemNode)m_oProjectFile).ViewModel.PendingChanges.Contains(m_oProjectFile))
                {
                    return m_oProjectFile.ProjectFile.GetWorkingCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();
                }

                return m_oProjectFile.ProjectFile.GetProjectCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }
    }
}
