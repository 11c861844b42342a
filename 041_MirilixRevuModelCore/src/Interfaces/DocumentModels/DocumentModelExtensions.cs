namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

public static class DocumentModelExtensions
{
    /// <summary>
    /// True when the document is opened inside a live review session.
    /// </summary>
    public static bool IsStudioSessionDocument(this IDocumentModel pDocumentModel)
    {
        return pDocumentModel is IStudioSessionDocumentModel;
    }
}
