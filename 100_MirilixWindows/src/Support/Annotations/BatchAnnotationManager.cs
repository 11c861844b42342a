using DradeZa;
using Mirilix.Core.Application.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Windows.Support.Annotations
{
    /// <summary>
    /// The application's batch annotation manager: groups markup edits on the open documents into
    /// one undo step and one change notice per batch (Begin ... End or Cancel), for the documents
    /// and their document models.
    /// </summary>
    public class BatchAnnotationManager : BatchAnnotationManagerBase
    {
        public BatchAnnotationManager(Documents documents, IDocumentsCollection documentsCollection)
            : base(documents, documentsCollection)
        {
        }
    }
}
