// IStudioDrawingRemoteDocument (here) extends it; 065's DrawingRemoteDocument implements that, and 189's
// PDFStudioDrawingDocumentModel uses only the drawing interface's own members. No caller names a member of this
// base, so it declares none.
namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
    /// <summary>
    /// A document held in Studio, as seen by a document model.
    /// </summary>
    public interface IStudioRemoteDocument
    {
    }
}
