/*
 * Public factory making the same choices as the internal default: a standard title builder and a
 * default open interceptor per document, with null for the context-menu and studio-project
 * components.
 */
namespace Mirilix.Framework.DocComponents
{
    using DradeZa.Dependencies.DocComponents;
    using Mirilix.Windows.PDF.DocComponents;

    public class DefaultDocComponentFactory : IDocComponentFactory
    {
        #region IDocComponentFactory Members

        public ITitleBuilderDocComponent CreateTitleBuilder(DradeZa.Document target)
        {
            return new StandardPDFDocumentTitleBuilder(target);
        }

        public IContextMenuBuilderDocComponent CreateContextMenuBuilder(DradeZa.Document target)
        {
            // Callers must handle null here, since no context-menu builder is supplied.
            return null;
        }

        public IDocOpenInterceptor CreateDocOpenInterceptor(DradeZa.Document target)
        {
            return new Mirilix.Windows.PDF.DocComponents.DefaultDocOpenInterceptor(target);
        }

        public IStudioProjectDocComponent CreateStudioProjectComponent(DradeZa.Document target)
        {
            return null;
        }

        #endregion
    }
}
