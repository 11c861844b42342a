using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// This is the interface that is used to encapsualte the steps necessary to
    /// discard changes to a project file for best consistency with the project
    /// context.
    /// </summary>
    /// <CreationDate>6/9/2013</CreationDate>
    public class ActiveDiscardChangesFileTransition
        : IDiscardChangesFileTransition
    {
        /// <summary>
        /// The project context to interact with.
        /// </summary>
        private readonly IProjectContext m_oProjectContext;
        /// <summary>
        /// Service responsible for the Marshalling of files.
        /// </summary>
        private IProjectFileMarshallingService m_oMarshal;
        /// <summary>
        /// Service used to access the Revu UI.
        /// </summary>
        private IRevuIntegrationService m_oRevuIntegration;
        /// <summary>
        /// Constructs a ActiveDiscardChangesFileTransition object.
        /// </summary>
        /// <param name="pProjectContext">The project context to interact with.</param>
        /// <CreationDate>6/9/2013</CreationDate>
        public ActiveDiscardChangesFileTransition(IProjectContext pProjectContext)
        {
            // Marshal and RevuIntegration are created on first use, so a substitute has to be
            // assigned before either property is first read.
            m_oProjectContext = pProjectContext;
        }
        /// <summary>
        /// Service responsible for the Marshalling of files.
        /// </summary>
        /// <CreationDate>6/9/2013</CreationDate>
        public IProjectFileMarshallingService Marshal
        {
            get
            {
                if (m_oMarshal == null)
                {
                    m_oMarshal = new ProjectFileMarshallingService(m_oProjectContext);
                }
                return m_oMarshal;
            }
            set
            {
                // The setter accepts a value only once and never null, so a service can be
                // injected but not swapped after it has been set or created.
                if (value == null) throw new System.InvalidOperationException();
                if (m_oMarshal != null) throw new System.InvalidOperationException();
                m_oMarshal = value;
            }
        }
        /// <summary>
        /// Service used to access the Revu UI.
        /// </summary>
        /// <CreationDate>6/9/2013</CreationDate>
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
                if (value == null) throw new System.InvalidOperationException();
                if (m_oRevuIntegration != null) throw new System.InvalidOperationException();
                m_oRevuIntegration = value;
            }
        }
        /// <summary>
        /// Closes the cooresponding working copy if it is open and discards
        /// its changes.
        /// </summary>
        /// <CreationDate>6/9/2013</CreationDate>
        /// <param name="pToken">The containing project file and token 
        /// information.</param>
        public void UpdateActiveDocument(IProjectFileToken pToken)
        {
            // An OpenFileTransition is used here only to find a working copy that is currently
            // open in the viewer.
            ITransition oOpenTransition
                = new OpenFileTransition(m_oProjectContext, pToken.ProjectFile);

            var matchedWorkingCopy = oOpenTransition.SourceWorkingCopy();

            // When the working copy is not open, nothing is closed and the discard still goes
            // ahead.
            if (matchedWorkingCopy != null)
            {
                RevuIntegration.CloseDMSDocument(matchedWorkingCopy);
            }
            // The file deletion is queued with BeginInvoke so it runs after the close request has
            // been handled on the UI thread; this method returns before the discard has finished.
            Revu.Application.BeginInvoke(new System.Action<IProjectFile>(UpdateActiveDocumentWork),
                                      pToken.ProjectFile);
        }

        /// <summary>
        /// Discard changes to the indicated project file.
        /// </summary>
        /// <CreationDate>6/9/2013</CreationDate>
        /// <param name="pProjectFile">The containing project file.</param>
        private void UpdateActiveDocumentWork(IProjectFile pProjectFile)
        {
            // The local working copy and its folder are removed before the server is told to
            // discard, so the discard is not reached if a delete throws.
            Marshal.DeleteWorkingCopy(pProjectFile);
            Marshal.DeleteWorkingCopyDir(pProjectFile);

            m_oProjectContext.DiscardChanges(pProjectFile);
        }
    }
}
