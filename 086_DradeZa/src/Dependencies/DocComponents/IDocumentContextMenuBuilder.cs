namespace DradeZa.Dependencies.DocComponents
{
    /// <summary>
    /// The context-menu builder a document source (IDocumentSource.GetContextMenuBuilder) hands the
    /// document. The engine only passes it on (Document.ContextMenuBuilder); the application casts
    /// it to its own builder class, so no member is called through this interface.
    /// </summary>
    public interface IDocumentContextMenuBuilder
    {
    }
}
