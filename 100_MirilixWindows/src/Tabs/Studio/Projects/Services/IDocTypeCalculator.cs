using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
    using DMSStudioProjectDocument = Mirilix.Windows.Tabs.Studio.Projects.DMS.DMSStudioProjectDocument;
    /// <summary>
    /// Describes a contract for determining the <see cref="DMSStudioProjectDocument.DocType"/> of a <see cref="IProjectFileNode"/>.
    /// </summary>
    public interface IDocTypeCalculator
    {
        /// <summary>
        /// Works out the document type from the node's state.
        /// </summary>
        DMSStudioProjectDocument.DocType GetDocTypeFor(IProjectFileNode pProjectFile);
    }
}
