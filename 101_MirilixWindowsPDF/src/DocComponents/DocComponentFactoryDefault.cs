/*
 * Builds the components a Document asks for: a standard title builder and a default open
 * interceptor. No context-menu or studio-project component is supplied, so those two calls return
 * null.
 */
namespace Mirilix.Windows.PDF.DocComponents
{
    using DradeZa;
    using DradeZa.Dependencies.DocComponents;

    internal class DocComponentFactoryDefault : IDocComponentFactory
    {
        public ITitleBuilderDocComponent CreateTitleBuilder(Document target)
        {
            return new StandardPDFDocumentTitleBuilder(target);
        }

        public IContextMenuBuilderDocComponent CreateContextMenuBuilder(Document target)
        {
            return null;
        }

        public IDocOpenInterceptor CreateDocOpenInterceptor(Document target)
        {
            return new DefaultDocOpenInterceptor(target);
        }

        public IStudioProjectDocComponent CreateStudioProjectComponent(Document target)
        {
            return null;
        }
    }
}
