/*
 * Declares how document components are found and made. IDocComponentManager<U> returns a component
 * by type, limited to reference types that implement IObjectComponent<U>. IDocComponentFactory
 * builds each kind for a given Document.
 */
using DradeZa.Dependencies.Cryptography;

namespace DradeZa.Dependencies.DocComponents
{
    public interface IDocComponentManager<U>
    {
        T GetComponent<T>() where T : class, IObjectComponent<U>;
    }

    public interface IDocComponentFactory
    {
        ITitleBuilderDocComponent CreateTitleBuilder(Document target);

        IContextMenuBuilderDocComponent CreateContextMenuBuilder(Document target);

        IDocOpenInterceptor CreateDocOpenInterceptor(Document target);

        IStudioProjectDocComponent CreateStudioProjectComponent(Document target);
    }

    /// <summary>
    /// As an IObjectComponent&lt;Document&gt;, a title builder satisfies the GetComponent&lt;T&gt;
    /// constraint of an IDocComponentManager&lt;Document&gt;.
    /// </summary>
    public interface ITitleBuilderDocComponent : IObjectComponent<Document>
    {
        string BuildShortFileName();
        string BuildShortFileNameWithoutExtension();
        string BuildDocumentDisplayTitle(bool pDirty);
        string BuildFullyQualifiedFriendlyTitle();
        string BuildUniqueDocumentIdentifier();
    }
}
