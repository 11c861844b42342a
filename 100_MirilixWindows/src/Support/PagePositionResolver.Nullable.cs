/*
 * Reads and restores a document view's page position through the application object given at
 * construction. When that object or the matching context is absent, it returns null or does
 * nothing.
 */
using Mirilix.Core.Framework.DocumentView;
using DradeZa;
using Mirilix.Windows.View;

#nullable enable
namespace Mirilix.Windows.Support
{
    public class PagePositionResolver
    {
        private readonly Revu _revu;

        public PagePositionResolver(Revu pRevu)
        {
            _revu = pRevu;
        }

        public PagePosition? GetPagePosition(Document pDocument)
        {
            return (_revu?.FindDocumentContext(pDocument) as IDocumentContextCore)?.GetPagePosition();
        }

        /// <summary>
        /// The position is applied only when it belongs to the active context's document.
        /// </summary>
        internal void ApplyPagePostion(PagePosition pPagePostion)
        {
            DocumentContext? activeContext = _revu?.ActiveDocumentContext;
            if (activeContext?.Document == pPagePostion?.DocumentContext?.Document)
            {
                activeContext?.ApplyPagePosition(pPagePostion, false);
            }
        }
    }
}
