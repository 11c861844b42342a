/*
 * Reads and restores the page position of documents open in the given Revu instance; a missing
 * Revu or an unknown document makes GetPagePosition return null.
 */
using System.Windows.Forms;

using Mirilix.Core.Framework.DocumentView;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Windows.Support
{
    public class PagePositionResolver
    {
        public PagePositionResolver(Revu pRevu)
        {
            _revu = pRevu;
        }

        public PagePosition GetPagePosition(Document pDocument)
        {
            var dc = _revu?.FindDocumentContext(pDocument);
            if (dc == null)
                return null;

            return dc.GetPagePosition();
        }

        internal void ApplyPagePostion(PagePosition pPagePostion)
        {
            var docContext = this._revu?.ActiveDocumentContext;
            // Restores only into an active context that shows the same document the position came
            // from; positions from other documents are ignored.
            if (docContext?.Document == pPagePostion?.DocumentContext?.Document)
            {
                docContext?.ApplyPagePosition(pPagePostion, false);
            }
        }

        private readonly Revu _revu;
    }
}
