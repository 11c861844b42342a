/*
 * Declares a factory that builds four components, each for a given Document, and a provider that
 * hands out such a factory.
 */
using DradeZa.DocComponents;

namespace DradeZa.DocComponents
{
    public interface IDocComponentFactory
    {
        ATitleBuilderDocComponent CreateTitleBuilder(Document target);
        AContextMenuBuilderDocComponent CreateContextMenuBuilder(Document target);
        ADocOpenInterceptorDocComponent CreateDocOpenInterceptor(Document target);
        AStudioProjectDocComponent CreateStudioProjectComponent(Document target);
    }

    public interface IDocComponentFactoryProvider
    {
        IDocComponentFactory CreateFactory();
    }
}
