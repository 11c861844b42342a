using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    /// <summary>
    /// Controller for browsing studio project file revisions.
    /// </summary>
    public class ProjectFileRevisionController : IProjectFileRevisionController
    {
        /// <summary>
        /// Creates a new instance of <see cref="ProjectFileRevisionController"/>.
        /// </summary>
        /// <param name="pModel">Model.</param>
        public ProjectFileRevisionController(IProjectFileRevisionModel pModel)
        {
            this.m_Model = pModel;
        }

        /// <summary>
        /// Gets the <see cref="IProjectFileRevisionModel"/> model.
        /// </summary>
        public IProjectFileRevisionModel Model
        {
            get { return this.m_Model; }
        }

        /// <summary>
        /// load all the selected folders revisions
        /// </summary>
        public void LoadRevisions()
        {
            // Refreshing is left to the model; the controller only forwards the request.
            this.m_Model.UpdateRevisions();
        }

        /// <summary>
        /// Opens the given revision through the model; the item is passed through unchecked.
        /// </summary>
        public void OpenRevision(IProjectFileRevision selectedItem)
        {
            this.m_Model.OpenRevision(selectedItem);
        }

        /// <summary>
        /// Restores the given revision through the model; the item is passed through unchecked.
        /// </summary>
        public void RestoreRevision(IProjectFileRevision selectedItem)
        {
            this.m_Model.RestoreRevision(selectedItem);
        }

        #region Private Members

        private readonly IProjectFileRevisionModel m_Model;

        #endregion
    }
}
