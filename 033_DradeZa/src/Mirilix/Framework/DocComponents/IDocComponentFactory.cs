namespace Mirilix.Framework.DocComponents
{
    /// <summary>
    /// Factory for doc components
    /// </summary>
    public interface IDocComponentFactory
    {
        /// <summary>
        /// A new component is created for each target document, so each document gets its own
        /// builder instance.
        /// </summary>
        ATitleBuilderDocComponent CreateTitleBuilder(PDF.Document target);

        AContextMenuBuilderDocComponent CreateContextMenuBuilder(PDF.Document target);

        /// <summary>
        /// Create a new doc open interceptor.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        ADocOpenInterceptorDocComponent CreateDocOpenInterceptor(PDF.Document target);

        /// <summary>
        /// Create a new studio project component.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        AStudioProjectDocComponent CreateStudioProjectComponent(PDF.Document target);
    }

    /// <summary>
    /// IRedlineContainer inherits this, so every container must be able to hand out a doc component
    /// factory.
    /// </summary>
    public interface IDocComponentFactoryProvider
    {
        IDocComponentFactory CreateFactory();
    }
}
