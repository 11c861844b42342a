namespace Mirilix.Framework.DocComponents
{
    using DradeZa.Dependencies.DocComponents;
    using Mirilix.Windows.PDF.DocComponents;

    /// <summary>
    /// Same behavior as DocComponentFactoryDefault: a standard title builder, a default open
    /// interceptor and null for the other components.
    /// </summary>
    public class DefaultDocComponentFactory : IDocComponentFactory
    {
        #region IDocComponentFactory Members

        public ITitleBuilderDocComponent CreateTitleBuilder(PDF.Document target)
        {
            return new StandardPDFDocumentTitleBuilder(target);
        }

        /// <summary>
        /// Always null; callers must handle a missing context menu builder.
        /// </summary>
        public IContextMenuBuilderDocComponent CreateContextMenuBuilder(PDF.Document target)
        {
            return null;
        }

        public IDocOpenInterceptor CreateDocOpenInterceptor(PDF.Document target)
        {
            return new DefaultDocOpenInterceptor(target);
        }

        public IStudioProjectDocComponent CreateStudioProjectComponent(PDF.Document target)
        {
            return null;
        }

        #endregion
    }
}
