using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// A page-range item that is aligned with others: by three points picked on its page, by a
    /// region drawn on it, or by the matrices the auto alignment computes for its pages.
    /// </summary>
    public interface IPageRangeAlignedDocItem : IPageRangeDocItem
    {
        /// <summary>
        /// True for the item the others are aligned to.
        /// </summary>
        bool IsTarget { get; }

        /// <summary>
        /// The three points picked on the item's page, or null.
        /// </summary>
        BBPointF[] AlignPoints { get; set; }

        /// <summary>
        /// The region drawn on the item's page that the auto alignment reads, or null.
        /// </summary>
        BBPointF[] Region { get; set; }

        /// <summary>
        /// The auto alignment's matrix for each page of the item.
        /// </summary>
        List<BBMatrix> AutoAlignMatrices { set; }

        bool HasAutoAlignMatrices { get; }

        BBMatrix AutoAlignMatrix(int pageIndex);

        /// <summary>
        /// The align points on the page, with the page's offset removed on request.
        /// </summary>
        BBPointF[] GetAlignPointsOffset(Page pPage, bool pRemoveOffset);

        /// <summary>
        /// Narrows the item's range to the one page.
        /// </summary>
        void ForceRangeToSinglePage(int pPageIndex);
    }
}
