using System.Windows.Forms;
using Mirilix.Revu;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// A workflow service that facilitates all the nuances of performing the
    /// "Properties" operation within a project at the product-level.
    /// </summary>
    public class ShowPropertiesWorkflowService : IShowPropertiesWorkflowService
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowPropertiesWorkflowService"/> class.
        /// </summary>
        /// <param name="pProjectContext">The project context used for this workflow.</param>
        /// <param name="pProjectFile">The project file used for this workflow.</param>
        public ShowPropertiesWorkflowService(
            IProjectContext pProjectContext, IProjectFile pProjectFile
            )
        {
            mProjectContext = pProjectContext;
            mProjectFile = pProjectFile;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Throws an exception if this workflow is not ready to commence.
        /// </summary>
        public void ThrowIfNotReady()
        {
            // Refreshes the file's info from the context and throws nothing itself, so the
            // properties dialog shows current data.
            mProjectContext.UpdateProjectFileInfo(mProjectFile);
        }

        /// <summary>
        /// Performs the show properties operation.
        /// </summary>
        public void PerformShowProperties()
        {
            // The dialog reads the same project file instance that ThrowIfNotReady refreshed.
            using (var propertiesDialog = new DialogProperties(mProjectFile))
            {
                propertiesDialog.ShowDialog(Revu.Application);
            }
        }
        #endregion

        #region Delegated Members and Properties

        // Readonly variables
        private readonly IProjectContext mProjectContext;
        private readonly IProjectFile mProjectFile;

        #endregion
    }
}
