/*
 * Discards a project file's local changes while the file may be open in Revu. It finds the open
 * source working copy through an OpenFileTransition that shares this object's Documents, and
 * closes that document through the Revu integration service. It then queues the file-system and
 * project-context discards on the application invoker, and reports the document to the DMS manager
 * as an updated local file. Documents and the integration service are created lazily unless they
 * are injected before first use.
 */
using System;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;
using Mirilix.Utilities;
using DradeZa;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using static Mirilix.Windows.Revu;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    using Redline = Mirilix.Framework.Redline;
    public class ActiveDiscardChangesFileTransition : IDiscardChangesFileTransition
    {
        private readonly IProjectContext m_ProjectContext;

        private Documents m_Documents;
        /// <summary>
        /// Falls back to Redline.Core.Documents on the first read. The setter rejects null and any
        /// second assignment, and a read fills the field, so a replacement must be set before
        /// anything reads this property.
        /// </summary>
        public Documents Documents
        {
            get
            {
                if (m_Documents == null)
                {
                    m_Documents = Mirilix.Framework.Redline.Core.Documents;
                }

                return m_Documents;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if (m_Documents != null)
                {
                    throw new InvalidOperationException();
                }
                m_Documents = value;
            }
        }

        private IRevuIntegrationService m_Service;
        /// <summary>
        /// Uses the same lazy pattern, building a RevuIntegrationService on the first read. A value
        /// can only be injected before that read, and null is rejected with
        /// InvalidOperationException.
        /// </summary>
        public IRevuIntegrationService RevuIntegration
        {
            get
            {
                if (m_Service == null)
                {
                    m_Service = new RevuIntegrationService();
                }

                return m_Service;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (m_Service != null)
                {
                    throw new InvalidOperationException();
                }
                m_Service = value;
            }
        }

        public ActiveDiscardChangesFileTransition(IProjectContext pProjectContext)
        {
            m_ProjectContext = pProjectContext;
        }

        public void UpdateActiveDocument(IProjectFileToken pToken)
        {
            // Null means the file has no open source working copy, so both the close and the later
            // DoUpdatedLocalFile call are skipped.
            DMSStudioProjectDocument atxOpenDocument = new OpenFileTransition(pToken.ProjectFile) { Documents = Documents }.SourceWorkingCopy();
            if (atxOpenDocument != null)
            {
                RevuIntegration.CloseDMSDocument(atxOpenDocument);
            }

            // The discard is posted with BeginInvoke, with pToken.ProjectFile passed as i_File.
            // This method does not wait for it, so DoUpdatedLocalFile can run before the discard
            // has happened.
            Application.GetInvoker().BeginInvoke(new Action<IStudioProjectFile>(i_File =>
            {
                // The token wraps the file's node for the file-system discard and is disposed
                // before the project context discards the same file.
                using (var token = new ProjectFileToken(i_File.FileNode()))
                {
                    IStudioProjectFileSystem studioProjectFileSystem = m_ProjectContext.GetFileSystem();
                    studioProjectFileSystem.DiscardChanges(token);
                }

                m_ProjectContext.DiscardChanges(i_File);
            }), pToken.ProjectFile);

            if (atxOpenDocument != null)
            {
                Redline.Core.DMSManager.DoUpdatedLocalFile(atxOpenDocument, true);
            }
        }
    }
}
