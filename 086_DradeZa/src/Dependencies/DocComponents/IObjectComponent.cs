namespace DradeZa.Dependencies.DocComponents
{
    /// <summary>
    /// A component attached to an owner object of type T (a document), found through
    /// IDocComponentManager.GetComponent. The application's base (AObjectComponent) keeps the owner
    /// itself; nothing is called through this interface.
    /// </summary>
    public interface IObjectComponent<T>
    {
    }

    /// <summary>
    /// The document's context-menu component (IDocComponentFactory.CreateContextMenuBuilder). The
    /// application casts it to its own builder class (AContextMenuBuilderDocComponent) to use it.
    /// </summary>
    public interface IContextMenuBuilderDocComponent : IObjectComponent<Document>
    {
    }

    /// <summary>
    /// The document's Studio-project component (IDocComponentFactory.CreateStudioProjectComponent).
    /// The application uses it through its own class (AStudioProjectDocComponent).
    /// </summary>
    public interface IStudioProjectDocComponent : IObjectComponent<Document>
    {
    }
}
